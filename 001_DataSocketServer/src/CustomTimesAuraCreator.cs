/// <summary>
/// Returns a CustomTimesAura with a new CustomAuraProperty built for the source hero. A times below
/// 1 returns null, since counting down from there never hits zero.
/// </summary>
public class CustomTimesAuraCreator : TeamAuraCreator
{
    public CustomAuraSetting auraSetting;
    public bool isBuff;
    public int times;

    public CustomTimesAuraCreator() {}

    public override HeroAura Create(HeroParam srcHero)
    {
        if (times < 1) return null;
        return new CustomTimesAura()
        {
            customP = new CustomAuraProperty(auraSetting, srcHero),
            isBuff = isBuff,
            times = times
        };
    }
}
