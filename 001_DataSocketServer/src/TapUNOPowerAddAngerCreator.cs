/// <summary>
/// Creator asset that returns a TapUNOPowerAddAnger; the whole-number anger is stored as a float.
/// </summary>
public class TapUNOPowerAddAngerCreator : TeamAuraCreator
{

    public UNOPower power;          //isValid if show UNOPower
    public int anger;

    public TapUNOPowerAddAngerCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        return new TapUNOPowerAddAnger()
        {
            fitPower = power,
            anger = anger
        };
    }
}
