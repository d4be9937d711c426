/// <summary>
/// Wraps a UNOTransPower for the configured power in a phase-one aura.
/// </summary>
public class UNOPhaseOneImageAuraCreator : TeamAuraCreator
{

    public UNOPower image;

    public UNOPhaseOneImageAuraCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        return new UNOPhaseOneDoThingAura()
        {
            thing = new UNOTransPower(image, false)
        };
    }

}
