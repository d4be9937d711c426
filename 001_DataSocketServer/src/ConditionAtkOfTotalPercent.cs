/*
 * Compares the owner's percent share of this round's team attack against the threshold; for
 * example, 30 of 120 gives 25.
 */
using UnityEngine;

public class ConditionAtkOfTotalPercent : SkillConditionBase
{
    public float m_threshold;
    public CompareDef m_compare;

    public ConditionAtkOfTotalPercent()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        float atkPercent = (float)owner.RoundDealAtk / (float)ConditionHelper.RoundAtk * 100f;
        return ConditionHelper.IsFit(atkPercent, m_threshold, m_compare);
    }
}
