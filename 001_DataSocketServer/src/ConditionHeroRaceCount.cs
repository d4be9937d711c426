/*
 * Counts the heroes whose race equals m_race and compares that count to the threshold; three
 * matching heroes against MORE_EQUAL_THAN 2 fit, and the owner counts too when it matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConditionHeroRaceCount : SkillConditionBase
{
    public CharRace m_race;
    public int m_threshold;

    public CompareDef m_compare;

    public ConditionHeroRaceCount()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        int targetCount = 0;
        List<HeroParam> allHero = BattleData.Ins.AllHero;

        foreach (HeroParam hero in allHero)
        {
            if (hero.CRace == m_race)
            {
                targetCount++;
            }
        }

        return ConditionHelper.IsFit(targetCount, m_threshold, m_compare);
    }
}
