/// <summary>
/// Card bag states; Stat_MAX comes last and equals their count, 7.
/// </summary>
public enum CardBagStat {
    Stat_Multi,
    Stat_InUse,
    Stat_OverCost,
    Stat_InTeam,
    Stat_ShowReplace,
    Stat_ShowRemove,
    Stat_ShowCost,
    Stat_MAX,
}
