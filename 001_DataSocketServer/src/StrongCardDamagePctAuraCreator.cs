/// <summary>
/// Creator asset that returns a StrongCardDamagePctAura with its configured addDmgPct.
/// </summary>
public class StrongCardDamagePctAuraCreator : TeamAuraCreator
{
    public int addDmgPct;

    public StrongCardDamagePctAuraCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        return new StrongCardDamagePctAura()
        {
            addDmgPct = addDmgPct
        };
    }
}
