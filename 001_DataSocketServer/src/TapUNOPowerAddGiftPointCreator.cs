/// <summary>
/// Creator asset that returns a TapUNOPowerAddGiftPoint with its configured power and giftPoint.
/// </summary>
public class TapUNOPowerAddGiftPointCreator : TeamAuraCreator
{

    public UNOPower power;          //isValid if show UNOPower
    public int giftPoint;

    public TapUNOPowerAddGiftPointCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        return new TapUNOPowerAddGiftPoint()
        {
            fitPower = power,
            giftPoint = giftPoint
        };
    }
}
