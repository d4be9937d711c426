/// <summary>
/// Creator asset that returns a TapUNOPowerAddRoundTime with its configured power and time.
/// </summary>
public class TapUNOPowerAddRoundTimeCreator : TeamAuraCreator
{

    public UNOPower power;          //isValid if show UNOPower
    public float time;

    public TapUNOPowerAddRoundTimeCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        return new TapUNOPowerAddRoundTime()
        {
            fitPower = power,
            time = time
        };
    }
}
