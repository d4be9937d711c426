/// <summary>
/// Values stored in template fields.
/// </summary>
public static class DataDefine
{
    /// <summary>
    /// What a FREE_REFRESH item refreshes (its value); SHOP matches CoinDef.SHOP, which the shop
    /// compares with.
    /// </summary>
    public enum eFreeRefreshType
    {
        CASH,
        GAME,
        SHOP,
        STAGE,
    }
}
