/*
 * Counts the heroes whose faith equals m_faith and compares that count to the threshold; three
 * matching heroes against MORE_EQUAL_THAN 2 fit, and the owner counts too when it matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConditionHeroFaithCount : SkillConditionBase
{
    public HeroFaith m_faith;
    public int m_threshold;
    public CompareDef m_compare;

    public ConditionHeroFaithCount()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        int targetCount = 0;
        List<HeroParam> allHero = BattleData.Ins.AllHero;

        foreach (HeroParam hero in allHero)
        {
            if (hero.Faith == m_faith)
            {
                targetCount++;
            }
        }

        return ConditionHelper.IsFit(targetCount, m_threshold, m_compare);
    }
}
