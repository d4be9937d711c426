using System;

/// <summary>
/// The player's saved profile: account, sizes, levels and one value per CoinDef.
/// </summary>
[Serializable]
public class UserProfile : ProtectData
{
    public string Account = string.Empty;
    public string Password = string.Empty;
    public string Nickname = string.Empty;
    public int inviteCode;
    public float Second;

    public int Rank;
    public int Exp;

    public int RoomSize;
    public int BagSize;
    public int CardSize;
    public int WeaponSize;

    public DateTime OnCard;
    public int VIP;
    public int stackCharge;
    public int UseCard;
    public int maxpayment;
    public DateTime registerDate;

    /// <summary>
    /// Sized from the count of CoinDef values at construction, so adding a CoinDef value lengthens
    /// new arrays.
    /// </summary>
    public int[] coins = new int[Enum.GetValues(typeof(CoinDef)).Length];

    public string InitVersion = string.Empty;
    public int useColorMode;
}
