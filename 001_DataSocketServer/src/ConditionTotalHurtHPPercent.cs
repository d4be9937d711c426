/*
 * Expresses all damage taken this round as a percent of max HP and then compares it; for example,
 * 50 of 250 gives 20.
 */
using UnityEngine;

public class ConditionTotalHurtHPPercent : SkillConditionBase
{
    public float m_threshold;
    public CompareDef m_compare;

    public ConditionTotalHurtHPPercent()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        float totalHurtPercent = (float)ConditionHelper.RoundHurt / (float)BattleData.Ins.Max(BStat.HP) * 100f;
        return ConditionHelper.IsFit(totalHurtPercent, m_threshold, m_compare);
    }
}
