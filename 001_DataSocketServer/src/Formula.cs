using UnityEngine;

/// <summary>
/// Values that grow with player, card or clan level.
/// </summary>
public static class Formula
{
    /// <summary>
    /// Card level: the number of CardLevelExp thresholds (times InBorn + 1) the exp reaches.
    /// </summary>
    public static int CardLevelByExp(int a_exp, int a_inborn)
    {
        var need = DataManager.Config.CardLevelExp;
        int lv = 0;
        while (lv < need.Count && a_exp >= need[lv] * (a_inborn + 1)) ++lv;
        return lv;
    }

    /// <summary>
    /// Affection rank: the number of FavExp thresholds the value reaches.
    /// </summary>
    public static int RankByFaith(int a_fav)
    {
        var need = DataManager.Config.FavExp;
        int rank = 0;
        while (rank < need.Count && a_fav >= need[rank]) ++rank;
        return rank;
    }

    public static int MaxAPByRank(int a_rank) { return 50 + a_rank; }

    public static int MaxTPByRank(int a_rank) { return 100 + a_rank * 10; }

    public static int TeamCostByRank(int a_rank) { return 20 + a_rank * 2; }

    public static int MaxFriendByRank(int a_rank) { return 20 + a_rank / 2; }

    public static int MaxMemberByGuildRank(int a_level) { return DataManager.Config.ClanMaxBase + a_level * 5; }

    public static int ClanBuildTimesByGuildRank(int a_level, ClanBuildType a_type)
    {
        return DataManager.Config.ClanBuildMaxBase[(int)a_type] + a_level;
    }

    /// <summary>
    /// Extra buys a day that the player's VIP level gives on an offer with this VIP limit.
    /// </summary>
    public static int VIPBuyFormula(int a_vipLimit)
    {
        var pct = DataManager.Config.ShopVipLimit;
        return (int)(a_vipLimit * pct[Mathf.Min(UserProfileManager.Ins.VIP, pct.Count - 1)]);
    }

    /// <summary>Time points to seconds of tap time.</summary>
    public static float TranslateTimePoint(int a_point) { return a_point / 100f; }

    /// <summary>Anger points to percent of anger gain.</summary>
    public static float TranslateAngerPoint(int a_point) { return a_point / 10f; }
}
