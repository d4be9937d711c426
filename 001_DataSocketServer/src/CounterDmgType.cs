/// <summary>
/// DISPLAY_DAMAGE is 0, so it is the default.
/// </summary>
public enum CounterDmgType {
    DISPLAY_DAMAGE, //掉血不掉圖
    DEAL_DAMAGE, //掉血也掉圖
}
