/// <summary>
/// Creator asset that returns a new ImmuneDamageAura, which needs no settings.
/// </summary>
public class ImmuneDamageAuraCreator : TeamAuraCreator
{

    public ImmuneDamageAuraCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        ImmuneDamageAura aura = new ImmuneDamageAura();

        return aura;
    }
}
