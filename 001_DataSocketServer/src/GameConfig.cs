/*
 * Stores game tuning values as a Unity ScriptableObject asset. Every public field is serialized by
 * Unity and edited in the Inspector, where Header and Space attributes split the fields into
 * labelled sections. The class only holds data: it has no methods, no validation and no links
 * between fields, so any rule tying one list to another lives in the asset's contents, not in this
 * code.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Deriving from ScriptableObject means instances come from ScriptableObject.CreateInstance or from
/// a saved asset, not from new. Unity matches stored values to fields by name, so renaming a field
/// or changing its type can drop the values already saved in existing assets.
/// </summary>
public class GameConfig : ScriptableObject {

    #region BaseConfig
    /// <summary>
    /// Header and Space only change how the Inspector lays out the fields below them. They have no
    /// effect on stored values or on runtime behaviour.
    /// </summary>
    [Header("Card Settings")]
    public List<VecList> CardRankUpNeed;
    public List<int> CardRankUpCost;
    public List<int> CardRankUpGap;

    public List<VecListList> CardSkillUpNeed;
    public List<int> CardSkillUpCost;

    public List<int> CardLevelExp;
    public List<int> FavExp;

    public List<int> CardSellSoulByInborn;
    public List<int> CardSellSoulByGeneration;

    public List<float> CardRefreshParamWeight;

    public List<FloatList> CardPlusParamPct;
    public List<int> CardPlusCost;
    /// <summary>
    /// Plain int and float fields read as 0 when the asset never set them, so a zero can be either
    /// a deliberate value or a missing entry.
    /// </summary>
    public int CardPlusItemNeedAmount;
    public int CardPlusMax;

    public int CardPSkMax;
    public int CardPSkUpCost;
    public List<int> CardPSkUpExpByInborn;
    public List<float> CardPSkUpChanceByInborn;
    public int CardPSkUpExpGap;

    [Space(10)]
    [Header("Vip & Sign Settings")]
    public List<int> VipGap;
    public List<int> VipGift;
    public List<int> ContinueGift;
    public List<int> VipSweep;

    public List<int> AdvanceGift;

    public int OnCardGift;


    [Header("GetKP Settings")]
    [Space(10)]
    public List<string> KP_Time;

    public float KP_delay_seconds;



    [Space(10)]
    [Header("Icon Settings")]
    public List<GameCofigDescriber> IconDesc;
    #endregion

    #region InstanceConfig
    [Header("Weapon Settings")]
    [Space(10)]
    public List<int> WeaponSellPrice;
    public List<int> CutCostGame;
    public List<int> CutIronCount;
    public int CutStrongStone;
    public int EnchantIniCost;
    public int EnchantIncreaseByStar;
    public int EnchantIncreaseDiv;
    public int EnchantIncreaseTime;
    public float CutDecrease;

    public List<int> SharkIncrease;
    public int SharkRange;
    public List<int> LimitSharkTime;

    public List<int> StrongStoneTemplate;
    public int WeaponSharkStarBase;


    [Space(10)]
    [Header("Garden Settings")]
    public List<Vector3> GardenLevelUpCost;
    public List<Vector3> GardenCapacity;
    public List<int> GardenExpNeed;
    public Vector3 GardenNewCost;


    [Header("Shop Settings")]
    [Space(10)]
    public List<float> ShopVipLimit;

    #endregion

    #region NewbieConfig
    [Header("Newbie Settings")]
    [Space(10)]
    public List<int> InitCardIds;
    public List<int> InitCardAttributes;

    public NewbieMaskType NewbieKeyStateType;
    public int NewbieKeyState;
    public int NewbieFirstStage;
    public List<int> NewbieFirstWaves;
    #endregion

    #region PlayerConfig
    [Header("Player Settings")]
    [Space(10)]
    public List<int> PlayerRankExp;

    #endregion

    #region CombineConfig
    [Space(10)]
    [Header("Combine Settings")]
    public List<SellPrice> RoomExpandCost;
    #endregion

    #region BillingConfig
    [Header("Billing Settings")]
    [Space(10)]
    public List<IndexToCashItem> CashItem;
    public int RebornCoin;
    #endregion

    #region SoundConfig
    [Header("Battle Settings")]
    [Space(10)]
    public List<MobBuffDescribe> MobBuffIconName;
    public float AtkJumpSec;
    public int ComboJumpCount;
    public HeroAtk.JumpType ComboJumpType;

    public int TimeJumpCount;


    [Header("Sound Settings")]
    [Space(10)]
    public int BGMMain;
    public int BGMBattle;
    public int BGMSmallBoss;
    public int BGMBigBoss;
    public int BGMWin;
    public int BGMBattleResult;

    public int BGMLogin;
    public int BGMDraw;

    public int SETapCard;
    public int SEBossWarning;
    public int SEDmgCalc1;
    public int SEDmgCalc2;
    public int SEPSAura;
    public int SEPSLaunch;
    public int SEBuffCover;
    public int SEBomb;
    public int SEHeroAtk;
    public int SEHeroCri;
    public int SEHeroHurtHP;
    public int SEHeroHeal;
    public int SEDialog;
    public int SEWarning;
    public int SEHeroLvUp;
    public int SEHeroHurtShield;
    public int SEAddQi;
    public int SEFever;
    public int SEAddItemGift;
    public int SEBreakOff;
    public int SEPlayerLvUp;
    public int SELose;
    public int SEGood;
    public int SEGreat;
    public int SEPerfect;
    public int SERunMoney;
    public int SERunExp;
    public int SEHeroWalk;
    public int SEMonsterDie;
    public int SEShowItem;
    #endregion

    #region MatchConfig

    [Space(10)]
    [Header("PlayGround Settings")]
    public List<MatchRewardConfig> MatchConfig;
    public List<MatchRewardConfig> MatchWeekConfig;

    #endregion

    #region Announcement
    [Space(10)]
    [Header("Announce Settings")]
    public List<string> AnnounceURL;
    #endregion

    #region World Settings
    [Space(10)]
    [Header("World Settings")]
    public float SyncMarqueeInterval;
    public float PlayMarqueeInterval;
    public float MarqueeSpeed;
    public float MarqueeWait;
    #endregion

    #region Clan Settings

    [Header("Clan Settings")]
    public int ClanMaxBase;
    public int ClanMaxLevel;
    public int ClanMaxBuild;
    public int ClanMaxBuildTimes;
    public int ClanMaxApply;
    public int ClanReapplySeconds;
    public int ClanCreateNeedLevel;
    public int ClanReplaceDays;
    public List<SellPrice> ClanCreateCost;
    public List<int> ClanInfoLengthMax;
    public List<int> ClanLevelGap;
    /// <summary>
    /// VecList is also the element type of CardRankUpNeed, so changing it touches both the card and
    /// clan sections of existing assets.
    /// </summary>
    public List<VecList> ClanBuildGap;
    public int ClanMaxDonateTime;
    public List<int> ClanBuildMaxBase;
    public int ClanCleanChatDate;

    #endregion

}
