/*
 * Declares game-wide enums and small serializable structs for friends, gardens, items, missions,
 * shop, sign-in, sound, text and newbie guidance. With no methods, its types only fix names and
 * integer values for other code.
 */
using UnityEngine;

public enum FriendPage
{
    ACCEPT,
    INVITED,
    INVITING,
    NONE,
}

public enum FriendSortType
{
    WeekScore,
    HistoryScore,
}

/// <summary>
/// Same names as FriendPage in another order: ACCEPT is 0 there but 3 here, so map between the two
/// by name, not by casting.
/// </summary>
public enum FriendState
{
    NONE,
    INVITING,
    INVITED,
    ACCEPT,
}

public enum GardenState
{
    NULL,
    DEACTIVE,
    ACTIVE,
}

public enum GardenType
{
    GARDEN,
    ORCHARD,
    ARCHEOLOGY,
    MAX,
}

public enum GiftType
{
    OFFICIAL,
    FRIEND,
    MISSION,
    SHOP,
}

public enum InitColor
{
    BLACK,
    WHITE,
}

public enum InitVector
{
    ZERO,
    UP,
    DOWN,
    LEFT,
    RIGHT,
    ONE,
    LARGE_ONE,
    FORWARD,
    BACKWARD,
}

/// <summary>
/// Each member is one bit, T(n) = 1 &lt;&lt; (n-1): T5 is 16 and T1 | T3 is 5. Bit 31 has no
/// member.
/// </summary>
public enum Int32bitMask
{
    T1 = 1,
    T2 = 2,
    T3 = 4,
    T4 = 8,
    T5 = 16,
    T6 = 32,
    T7 = 64,
    T8 = 128,
    T9 = 256,
    T10 = 512,
    T11 = 1024,
    T12 = 2048,
    T13 = 4096,
    T14 = 8192,
    T15 = 16384,
    T16 = 32768,
    T17 = 65536,
    T18 = 131072,
    T19 = 262144,
    T20 = 524288,
    T21 = 1048576,
    T22 = 2097152,
    T23 = 4194304,
    T24 = 8388608,
    T25 = 16777216,
    T26 = 33554432,
    T27 = 67108864,
    T28 = 134217728,
    T29 = 268435456,
    T30 = 536870912,
    T31 = 1073741824,
}

public enum ItemType
{
    NONE,
    COIN,
    REBORN,
    COMBINE,
    APEVENT,
    ROLE_PIECE,
    WEAPON_PIECE,
    RANK_UP,
    EVOLVE,
    STRONG,
    BOX,
    KEY,
    SKILL_UP,
    FAV,
    FREE_REFRESH,
    REFRESH_CARD,
    GIFT,
    BUILD,
}

public enum Language
{
    zhTW,
    JA,
}

public enum MissionState
{
    NEW,
    CLEAR,
    GETGIFT,
}

public enum MissionType
{
    CLEARSTAGE,
    CLEARSPECIALSTAGE,
    LOGIN,
    COSTMONEY,
    PLAYERLEVEL,
    GAINMONEY,
    GALLERY,
    MAINGARDENLEVEL,
    SUBGARDENLEVEL,
    ATTACK,
    HEAL,
    GIVEGIFT,
    GARDENCROP,
    CLEARSTAGE_TIME,
    SWEEP,
    STRONG,
    ENCHANT,
    MISSIONCLEAR,
    TRAINTIME,
    CARDRANKUP,
    CLEAR_MAIN_STAGE_TIME,
    CLEAR_EVENT_STAGE_TIME,
    CLEAR_SPECIAL_STAGE_TIME,
}

public enum NewbieMaskType
{
    NormalOrder,
    BattleOrder,
    UIEnable1,
    UIEnable2,
    /// <summary>
    /// Max is 4, the count of the kinds above it.
    /// </summary>
    Max,
}

/// <summary>
/// Pairs an account level and a mask kind with an Int32bitMask value, which can hold several bits
/// combined.
/// </summary>
[System.Serializable]
public struct NewbieCondition
{
    public int accountLevel;
    public NewbieMaskType m_type;
    [EnumFlags]
    [SerializeField]
    public Int32bitMask mask;
}

public enum ShopCostType
{
    Cash,
    MallCoin,
    Coin,
    FriendPoint,
}

public enum ShopPage
{
    Normal,
    SecretShp,
    FriendShp,
    VIP,
    Gift,
    Clan,
}

/// <summary>
/// MallCoin and Coin are 0 and 1 here but 1 and 2 in ShopCostType, so the two enums don't convert
/// by cast.
/// </summary>
public enum ShopTargetType
{
    MallCoin,
    Coin,
    Energy,
    NotUse,
    Item,
    Card,
    Gift,
    OnCard,
}

public struct ShopCountPacket
{
    public int templateid;
    public int count;
}

public enum SignType 
{
    Continue,
    Month,
    Advance,
    OnCard,
    VIP,
    /// <summary>
    /// MAX is 5, the count of the sign kinds above it.
    /// </summary>
    MAX,
}

public enum SliderWay
{
    ONE_WAY,
    TWO_WAY,
}

public enum StopWay
{
    ALL,
    BGM,
    SE,
}

/// <summary>
/// Values follow declaration order from 0; inserting a category shifts every later one.
/// </summary>
public enum TextCategory
{
    SystemMsg,
    BattleMsg,
    RewardName,
    GateName,
    CharName,
    MainUI,
    EquipName,
    ErrorCode,
    SkillName,
    UnlockCondition,
    Billing,
    VIP,
    Tip,
    MissionName,
    RandomName_A,
    RandomName_B,
    EnchantName,
    WeaponName,
    Resource_SystemMsg,
    AIdesc,
    ClanSystemMessage,
    StageName,
    Newbie,
}

public enum UniWebViewOrientation
{
    Portrait,
    LandScape,
}
