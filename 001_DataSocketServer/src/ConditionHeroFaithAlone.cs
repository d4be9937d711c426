/*
 * Fits when no other hero shares the owner's faith; the owner is skipped by reference, so a
 * one-hero team always fits.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConditionHeroFaithAlone : SkillConditionBase
{

    public ConditionHeroFaithAlone()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        List<HeroParam> allHero = BattleData.Ins.AllHero;

        foreach (HeroParam hero in allHero)
        {
            if (hero == owner)
            {
                continue;
            }
            else
            {
                if (hero.Faith == owner.Faith)
                {
                    // Stops at the first teammate with the same faith.
                    return false;
                }
            }
        }

        return true;
    }
}
