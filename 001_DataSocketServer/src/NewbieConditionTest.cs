/*
 * Checks one newbie condition against the player's account rank and the stored newbie mask for the
 * condition's type.
 */
using UnityEngine;

public static class NewbieConditionTest
{
    public static bool Test( NewbieCondition a_condition )
    {
        // An account level of zero or less skips the rank check.
        if (a_condition.accountLevel > 0 &&
            UserProfileManager.Ins.Rank < a_condition.accountLevel)
        {
            return false;
        }

        int newbieMask = NewbieDataManager.Ins.GetNewbieMask(a_condition.m_type);
        // Every bit of the condition mask must be set; for example, mask 6 passes with stored mask
        // 7 but fails with stored mask 5.
        return (newbieMask & (int)a_condition.mask) == (int)a_condition.mask;

    }
}
