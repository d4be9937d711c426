/// <summary>
/// Adds its percentage to the hero's aura set (a HeroParamAuraSet) while it is active.
/// </summary>
public class HeroParamAura : HeroAura
{
    public HeroParamDef param;
    public float pct;

    protected override void Begin()
    {
        ((HeroParamAuraSet)auraSet).heroParams[(int)param] += pct;
    }

    protected override void End()
    {
        ((HeroParamAuraSet)auraSet).heroParams[(int)param] -= pct;
    }

    public override bool IsBuff()
    {
        return pct > 0;
    }
}
