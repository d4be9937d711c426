/// <summary>
/// Creator asset that returns a HurtAndHealAura with its configured healFromHurtPct.
/// </summary>
public class HurtAndHealAuraCreator : TeamAuraCreator
{

    public int healFromHurtPct;

    public HurtAndHealAuraCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        return new HurtAndHealAura()
        {
            healFromHurtPct = healFromHurtPct
        };
    }

}
