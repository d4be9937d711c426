/*
 * Turns the HP rate into a percent before comparing, so a rate of 0.25 is tested as 25.
 */
using System;
using UnityEngine;

[Serializable]
public class ConditionHP : SkillConditionBase
{
    public float m_threshold;
    public CompareDef m_compare;

    public ConditionHP()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        float nowHP = BattleData.Ins.Rate(BStat.HP) * 100f;

        return ConditionHelper.IsFit(nowHP, m_threshold, m_compare);
    }
}
