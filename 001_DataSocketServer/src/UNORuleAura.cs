/// <summary>
/// Team aura that registers itself as a UNOEnv card rule on Begin and removes it on End.
/// </summary>
public abstract class UNORuleAura : TeamAura
{
    protected UNORuleAura()
    {
    }

    public abstract UNOData Apply(UNOData input);

    protected override void Begin()
    {
        UNOEnv.Ins.AddSpecialRule(this);
    }

    protected override void End()
    {
        UNOEnv.Ins.RemoveSpecialRule(this);
    }
}
