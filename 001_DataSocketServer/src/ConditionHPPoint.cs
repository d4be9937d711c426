/*
 * Compares current HP points, not a rate, against the integer threshold.
 */
using UnityEngine;

public class ConditionHPPoint : SkillConditionBase
{
    public int m_threshold;
    public CompareDef m_compare;

    public ConditionHPPoint()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        return ConditionHelper.IsFit(BattleData.Ins.Cur(BStat.HP), m_threshold, m_compare);
    }
}
