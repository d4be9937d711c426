/*
 * Fits when at least one living monster lacks the aura named by curse; with no living monsters it
 * does not fit.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConditionAnyMobNoCurse : SkillConditionBase
{
    public MobAuraType curse;

    public ConditionAnyMobNoCurse()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        List<MonsterUI> moblist = MonsterTeam.Ins.AllAliveMob;
        foreach (MonsterUI v in moblist)
        {
            if (v.AuraMgr.NoAura(curse))
            {
                return true;
            }
        }

        return false;
    }
}
