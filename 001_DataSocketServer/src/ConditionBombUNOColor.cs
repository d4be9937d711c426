/*
 * Counts the cards of the chosen color among those exploded this round and fits when at least
 * validCount match; three reds with validCount 2 fit, and validCount 0 always fits.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConditionBombUNOColor : SkillConditionBase
{
    public UNOColor color;
    public int validCount;

    public ConditionBombUNOColor()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        List<UNOCardForTap> unolist = ConditionHelper.ExplodeUNOs;
        int count = 0;
        foreach (UNOCardForTap uno in unolist)
        {
            if (uno.UData.UColor == color)
            {
                count++;
            }
        }

        return count >= validCount;
    }
}
