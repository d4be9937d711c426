/// <summary>
/// Creator asset that returns a MaxAPAura with its configured addAp.
/// </summary>
public class MaxAPAuraCreator : TeamAuraCreator
{

    public int addAp;

    public MaxAPAuraCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        return new MaxAPAura()
        {
            addAp = addAp
        };
    }

}
