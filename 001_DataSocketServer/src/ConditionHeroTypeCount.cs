/*
 * Counts the heroes whose type equals m_type and compares that count to the threshold; three
 * matching heroes against MORE_EQUAL_THAN 2 fit, and the owner counts too when it matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConditionHeroTypeCount : SkillConditionBase
{
    public CharType m_type;
    public int m_threshold;

    public CompareDef m_compare;

    public ConditionHeroTypeCount()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        int targetCount = 0;
        List<HeroParam> allHero = BattleData.Ins.AllHero;

        foreach (HeroParam hero in allHero)
        {
            if (hero.CType == m_type)
            {
                targetCount++;
            }
        }

        return ConditionHelper.IsFit(targetCount, m_threshold, m_compare);
    }
}
