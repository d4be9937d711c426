/*
 * Counts the cards of the chosen power among those exploded this round and fits when at least
 * validCount match; three swords with validCount 2 fit, and validCount 0 always fits.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConditionBombUNOImage : SkillConditionBase
{
    public UNOPower image;
    public int validCount;

    public ConditionBombUNOImage()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        List<UNOCardForTap> unolist = ConditionHelper.ExplodeUNOs;
        int count = 0;
        foreach (UNOCardForTap uno in unolist)
        {
            if (uno.UData.Power == image)
            {
                count++;
            }
        }

        return count >= validCount;
    }
}
