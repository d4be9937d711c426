/// <summary>
/// Compares the number of monsters killed this round, which RoundReset zeroes, against the
/// threshold.
/// </summary>
public class ConditionKillMobCount : SkillConditionBase
{
    public int m_threshold;
    public CompareDef m_compare;

    public ConditionKillMobCount()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        return ConditionHelper.IsFit(ConditionHelper.KillMob, m_threshold, m_compare);
    }
}
