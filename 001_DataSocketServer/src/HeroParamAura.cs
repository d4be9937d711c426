public class HeroParamAura : HeroAura
{
    public HeroParamDef param;
    public float pct;

    public HeroParamAura() {}

    protected override void Begin()
    {
        // Adds the percentage to the hero's aura set (a HeroParamAuraSet) while it is active; End
        // takes the same amount off.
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
