/*
 * Compares the current qi amount against the integer threshold using the configured CompareDef.
 */
using UnityEngine;

public class ConditionQiCount : SkillConditionBase
{
    public int m_threshold;
    public CompareDef m_compare;

    public ConditionQiCount()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        return ConditionHelper.IsFit(BattleData.Ins.Cur(BStat.QI), m_threshold, m_compare);
    }
}
