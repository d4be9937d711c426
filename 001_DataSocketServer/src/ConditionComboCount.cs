/// <summary>
/// Compares the current combo count from BattleFormula against the threshold using the configured
/// CompareDef.
/// </summary>
public class ConditionComboCount : SkillConditionBase
{
    public int m_threshold;
    public CompareDef m_compare;

    public ConditionComboCount()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        return ConditionHelper.IsFit(BattleFormula.Ins.ComboCount, m_threshold, m_compare);
    }
}
