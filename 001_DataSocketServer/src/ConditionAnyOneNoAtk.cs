/*
 * Fits when any hero in the battle has not attacked (DoAttack false); an empty hero list does not
 * fit.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConditionAnyOneNoAtk : SkillConditionBase
{
    public ConditionAnyOneNoAtk()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        List<HeroParam> allHero = BattleData.Ins.AllHero;
        foreach (HeroParam hero in allHero)
        {
            if (!hero.DoAttack)
            {
                return true;
            }
        }

        return false;
    }
}
