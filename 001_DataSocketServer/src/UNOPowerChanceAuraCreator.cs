/// <summary>
/// Creator asset that returns a UNOPowerChanceAura for its configured power and chance.
/// </summary>
public class UNOPowerChanceAuraCreator : TeamAuraCreator
{
    public UNOPower targetPower;
    public float chancePct;

    public UNOPowerChanceAuraCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        return new UNOPowerChanceAura()
        {
            power = targetPower,
            chancePct = chancePct
        };
    }
}
