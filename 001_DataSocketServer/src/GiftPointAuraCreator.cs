/// <summary>
/// Creator asset that returns a GiftPointAura carrying its configured addPoint, whatever the source
/// hero.
/// </summary>
public class GiftPointAuraCreator : TeamAuraCreator
{

    public int addPoint;


    public GiftPointAuraCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        return new GiftPointAura()
        {
            addPoint = addPoint
        };
    }
}
