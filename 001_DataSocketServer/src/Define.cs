/*
 * Compile-time limits and costs, plus the faith mappings. Faiths map to bit-flag colours, fonts
 * and cycle neighbours. The faith arithmetic uses the enum's integer values modulo
 * HeroFaith.LENGTH, so the enum's member order sets both the bit each faith gets and who beats
 * whom.
 */
using UnityEngine;

/// <summary>
/// Fixed game numbers and the faith relations.
/// </summary>
public static class Define
{
    public const int PARTNER_COUNT = 5;             // 一隊的人數
    public const int TEAM_MAX = 5;                  // 隊伍數
    public const int CARD_RANK_MAX = 5;
    /// <summary>
    /// Worked example of the packing: 3 growth points with a kept value of 7 give 3 * 1000 + 7 =
    /// 3007, and dividing by 1000 gets the 3 back.
    /// </summary>
    public const int CARD_REFRESH_MASK = 1000;      // lstat = 成長點數 * MASK + 保留值
    public const int CARD_SIZE_DEFAULT = 50;
    public const int CARD_SIZE_LIMIT = 300;
    public const int BAG_SIZE_DEFAULT = 50;
    public const int BAG_SIZE_LIMIT = 300;
    public const int WEAPON_SIZE_DEFAULT = 50;
    public const int WEAPON_SIZE_LIMIT = 300;
    public const int EXPAND_SIZE_COST = 5;
    public const int CARD_PLUS_SP_TEMPLATE = 900;
    public const int CARD_PSKUP_SP_TEMPLATE = 901;
    public const int MAX_MULTI_SELECT = 10;
    public const int ADVANCE_LEVEL = 10;
    public const int COMBINE_COST_BASE = 1000;
    public const int CombineTimeMin = 60;
    public const int DRAWCOSTSHOP = 5;
    public const int DRAWCOSTFP = 200;
    public const int DRAW_MAX = 10;
    public const int FAV_MAX = 5;
    public const int FAITH_SUM_MAX = 9999;
    public const int FB_INVITE_MAX = 30;
    public const int FB_RETURN = 1;
    public const int FRIEND_BATTLE = 3;
    public const int STRANGER_BATTLE = 2;
    public const int FRIEND_GIFT_ID = 1;
    public const int FRIEND_INVITE_MAX = 20;
    public const int FEEDBACK_HOUR = 8;
    public const int GARDEN_BUILD_COST = 1000;
    public const int GARDEN_REFRESH_COST = 5;
    public const int GARDEN_RESET_COST = 5;
    public const int MAX_GARDEN_LEVEL = 5;
    public const int MAX_GARDEN_SUBLEVEL = 5;
    public const int GLOW_TO_COST = 1000;
    public const int TP_TO_COST = 10;
    public const int RANDOM_ITEM_PRICE = 100;
    public const int SWEEP_MAX = 10;
    public const int MAX_ONCARD_DAY = 30;
    public const int MaxFP = 99999;
    public const int MaxKP = 5;
    public const float HINT_TIME = 5f;

    // HeroFaith -> faithSum slot
    public static readonly int[] FAITH_TRANS = { 0, 1, 2, 3 };

    public static UNOColor FaithToColor(HeroFaith a_faith)
    {
        // Each faith gets its own bit, e.g. faith 2 gives 1 << 2 = 4. LENGTH or anything past it
        // maps to DONT_CARE.
        return a_faith < HeroFaith.LENGTH ? (UNOColor)(1 << (int)a_faith) : UNOColor.DONT_CARE;
    }

    public static UNOColor IntToUNOColor(int a_value)
    {
        // Same bit mapping as FaithToColor but for a plain int, e.g. 3 gives 8, with no DONT_CARE
        // case.
        return (UNOColor)(1 << a_value);
    }

    public static string FaithColorStr(HeroFaith a_faith)
    {
        return a_faith.ToString();
    }

    public static UIFont GetFaithFont(HeroFaith a_faith)
    {
        // The resource path is built from the enum member's name, so renaming a member changes
        // which font asset loads.
        return Resources.Load<UIFont>("Font/Faith" + FaithColorStr(a_faith));
    }

    /// <summary>
    /// The faith that takes extra damage from a_faith: red beats green, green blue, blue yellow,
    /// yellow red.
    /// </summary>
    public static HeroFaith WeakFaithTo(HeroFaith a_faith)
    {
        // The value wraps at LENGTH: with four faiths, faith 3 gives (3 + 1) % 4 = 0.
        return (HeroFaith)(((int)a_faith + 1) % (int)HeroFaith.LENGTH);
    }

    public static HeroFaith StrongFaithTo(HeroFaith a_faith)
    {
        // This is the inverse of WeakFaithTo. It adds LENGTH - 1 instead of subtracting 1, so the
        // value never goes negative: with four faiths, 0 gives (0 + 3) % 4 = 3.
        return (HeroFaith)(((int)a_faith + (int)HeroFaith.LENGTH - 1) % (int)HeroFaith.LENGTH);
    }
}
