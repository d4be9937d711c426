/*
 * Expresses the last hit as a percent of max HP and then compares it; for example, 30 damage on
 * 200 max HP gives 15.
 */
using UnityEngine;

public class ConditionLastHurtHPPercent : SkillConditionBase
{
    public float m_threshold;
    public CompareDef m_compare;

    public ConditionLastHurtHPPercent()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        float hurtPercent = (float)ConditionHelper.LastHurtDmg / (float)BattleData.Ins.Max(BStat.HP) * 100f;
        return ConditionHelper.IsFit(hurtPercent, m_threshold, m_compare);
    }
}
