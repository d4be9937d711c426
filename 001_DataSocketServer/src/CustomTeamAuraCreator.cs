public class CustomTeamAuraCreator : TeamAuraCreator
{

    public CustomAuraSetting auraSetting;
    public bool isBuff; //If I know what buff do in combat, no longer need this.

    public CustomTeamAuraCreator() {}

    /// <summary>
    /// Each aura gets its own property object, bound to the hero that created it.
    /// </summary>
    public override HeroAura Create(HeroParam srcHero)
    {
        return new CustomTeamAura()
        {
            customP = new CustomAuraProperty(auraSetting, srcHero),
            isBuff = isBuff
        };
    }
}
