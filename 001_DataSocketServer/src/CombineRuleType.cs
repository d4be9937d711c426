/// <summary>
/// NONE is 0, so an unset rule type is NONE.
/// </summary>
public enum CombineRuleType {
    NONE,
    INCOMBINE, //限定 guid on team
    ITEM, //限定 item guid
    FUNCTION, //制定轉換方式
}
