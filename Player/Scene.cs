// The engine's part of a stage (scene): builds a stage's objects from a table (what the scene file
// would hold), fills their inspector fields and points the address settings at the server. On
// Application.LoadLevel the engine stand-in destroys the objects not kept and calls Load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
    public static class Scene
    {
        // Each stage's objects, in Awake order. An entry is "[name=]Type[+Type…]": a GameObject (named
        // after the first type unless named) carrying those components; "Entry: a b …" puts a, b, …
        // under Entry; "Parent/entry" puts entry under the stage's object of that name (a child the
        // code looks up; a field named after it takes it).
        public static readonly Dictionary<string, string[]> Stages = new Dictionary<string, string[]>
        {
            ["Login"] = new[] {
                "ShareResourceRoot: UnityWebRequest AssetBundleDownloadManager AssetBundleLoadingManager WarningSystem DataManager " +
                "StringTableManager TempDataManager InitUserDataManager UserProfileManager CardManager ItemManager WeaponManager " +
                "EnchantStoneManager TeamManager GateDataManager GiftManager FriendDataManager ClanDataManager GardenDataManager " +
                "MissionManager AchievementManager BattleLogManager CompanyManager NewbieDataManager PlayGroundDataManager " +
                "RoleParamManager GlobalTimer ObraRoManager BillingCenter iabWrapper UniWebViewManager BackButtonCenter BGMManager SoundManager " +
                "NetworkErrorResponse",
                "WebResponseDispatcher", "IntervalCamera", "AppsFlyerStartUp", "FBSpeedInit",
                "UI Root=UIPanel: LoginUITrigger+Animator",
                "ShareResourceRoot/GoogleMobileAdsManager" }, // the ads' manager, its ad unit set
            ["MainUI"] = new[] {
                "UI Root=UIPanel: MainUIManager MainUIAnimTrigger+Animator MainUICacheCenter UIEffectCenter NewbieUpdateCenter " +
                "CardBagManager ~CardInfoManager BagManager WeaponBagManager WeaponDetailManager WeaponAnimatorTrigger+Animator " +
                "EnchantStoneBoardManager ShopManager VipManager DrawManager DrawAnimatorTrigger+Animator FriendManager ClanManager " +
                "ClanCreateManager ClanHallManager ClanDonateManager GuildChatManager MailManager MissionUIManager GalleryManager " +
                "FaithManager GardenUpgradeManager CombineManager RoomManager PartyManager StageManager SettingManager " +
                "HelpManager HelpTipTrigger GetKPManager SignManager PlayGroundEntry",
                "MainUIAnimTrigger/TweenSync=TweenAlpha",
                "UI Root/CardBagFilter", // the one filter the card bag and the card panels share
                "UI Root/GardenManager" }, // the garden
            ["Battle"] = new[] {
                "BattleSceneManager: BattleData BattleFormula MonsterTeam PSCaller",
                "UI Root=UIPanel: BattleUIManager UIEffectCenter ResultItemPreLoader ItemCardDeck DeckMarquee PassiveSkillShow DialogCaller ~ReliveDialog ~PlayAgain ~PassBonus ~ResultItemList PhaseOneDeck",
                "BattleLogic" }, // starts the battle once the others have started
            ["PlayGround"] = new[] { "UI Root=UIPanel: Camera PlayGroundManager PlayerGround_Match MagicPlane" }, // the UI camera the pointer goes through, the games
        };

        // Event fields the scene wires to a method of another object: "Type.field" → "Type.Method"
        // ("Type.field.field": a field of that field's object; a list gets the method added; a value
        // without a dot is set as it is).
        public static readonly Dictionary<string, string> Wires = new Dictionary<string, string>
        {
            ["CardManager.onQueryUpdateDictionary"] = "RoleParamManager.UpdateDictionary",
            ["WeaponManager.onQueryUpdateDictionary"] = "RoleParamManager.UpdateDictionary",
            // the secret stock's countdown (its interval: the server's SECRET_SECONDS).
            ["ShopManager.m_updateTimeCount.onDisplaySecond"] = "ShopManager.OnDisplaySecond", ["ShopManager.m_updateTimeCount.onTick"] = "ShopManager.OnUpdateTimeTick",
            ["ShopManager.m_updateTimeCount.tickIntervalSecond"] = "10800",
            ["UserProfileManager.apCountDown.tickIntervalSecond"] = "300", // an AP comes back every AP_SECONDS (the server's)
            // the draw's animator steps.
            ["DrawManager.m_drawone"] = "DrawAnimatorTrigger.OpenDrawOne", ["DrawManager.m_drawten"] = "DrawAnimatorTrigger.OpenDrawTen", ["DrawManager.m_drawagain"] = "DrawAnimatorTrigger.DrawAgain",
            ["ClanManager.m_backToMainCallback"] = "MainUIAnimTrigger.BackToMainMenu", // clan
            ["PlayerGround_Match.m_countDown.onTick"] = "PlayerGround_Match.OnCountTick", // memory, then play time, runs out
        };

        // What a field's object carries where a blank one would not do: "Type.field" → "[N*][~]Type+Type…"
        // (N*: an array or list of N such objects, "A;B": by turns; "@Type": the stage's object carrying Type; "~": a prefab the code copies, an asset: inactive, so
        // it does not run, its copies active, as it was saved; "-": a part of the scene kept inactive until the code shows
        // it, or a template it copies in place, its copies inactive as it is;
        // "…/Name=Type+Type,Name.Child=…": children (and theirs) of those names carrying those components),
        // or "null" to leave the field empty, or a number's or text's value, or a JSON value ({…} or […]) of a
        // serializable class or array, enums by name (a DesName's texts); "Type" → the components
        // every object carrying Type has beside it (what it GetComponents). A type's entries hold for
        // its subclasses; "$0" names the first type argument of the owner's generic base class.
        public static readonly Dictionary<string, string> Parts = new Dictionary<string, string>
        {
            // beside a type
            ["BaseDialog.showTween"] = "TweenAlpha", ["DialogCaller.quitHint"] = "-QuitGameHint", ["TweenSpriteNumEx"] = "SpriteNumberEx", ["BindAtlasLoader"] = "UISprite", ["BindTextureLoader"] = "UITexture",
            ["Particle2DAnimation"] = "UISprite", ["SetLabelString"] = "UILabel", ["UITalkingLabel"] = "UILabel", ["TweenSlider"] = "UISlider",
            ["BackButton"] = "SoundPlayBtn+UIButton", ["ReuseListView`2"] = "UIScrollView+UIPanel", ["ReuseListGrid`2"] = "UIGrid",
            // warnings, message boxes and the loading panel
            ["WarningSystem.m_WarningBox"] = "~WarningBoxLine2", ["WarningSystem.m_hintBoxPrefab"] = "~HintBox",
            ["UnityWebRequest.m_prefab_loading"] = "~UILoading", ["UnityWebRequest.m_retry_msg"] = Box("Resource_SystemMsg", "NOTICE", "UnityWebRequest.m_retry_msg"), ["UnityWebRequest.m_retry_fail_msg"] = Box("Resource_SystemMsg", "NOTICE", "UnityWebRequest.m_retry_fail_msg"), // the retry box shows before the download: the built-in table
            ["MessageBox.m_btnDes"] = "[" + Des("Resource_SystemMsg", "BTN_YES") + "," + Des("Resource_SystemMsg", "BTN_NO") + "," + Des("Resource_SystemMsg", "BTN_RETRY") + "]",
            ["MessageBox.m_accept"] = "UIButton/Label=UILabel", ["MessageBox.m_reject"] = "UIButton/Label=UILabel",
            ["MessageBox.m_sure"] = "UIButton/Label=UILabel", ["MessageBox.m_title"] = "/Label=UILabel",
            ["MessageBox.m_picture"] = "/Sprite=BindAtlasLoader", ["WarningBoxLine1.m_line1"] = "UILabel", ["WarningBoxLine2.m_line2"] = "UILabel",
            // number and time displays
            ["SpriteNumberEx.m_digitPrefab"] = "~UISprite", ["SpriteNumberEx.m_dotPrefab"] = "~UISprite", ["SpriteNumberEx.m_addPrefab"] = "~UISprite",
            ["SpriteNumberEx.m_addPrefix"] = "null", ["SpriteNumberEx.m_max"] = "999999999", ["SpriteNumberEx.m_digitCount"] = "9",
            ["SpriteTime.m_seconds"] = "2*", ["SpriteTime.m_minutes"] = "2*", ["SpriteTime.m_hours"] = "2*",
            // list screens: tabs, views and units
            ["ReuseListBoard`2.TagCount"] = "6", ["ReuseListBoard`2.TabLabelNames"] = "6*", ["ReuseListBoard`2.PanelAlter"] = "6*",
            ["ReuseListBoard`2.TabPrefab"] = "-UIButton+SetLabelString/Tip", ["ReuseListBoard`2.ViewPrefab"] = "-$0", ["ReuseListBoard`2.UnitPrefab"] = "~$0$0",
            ["ReuseListBoard`2.SellPrefab"] = "~UIButton+SetLabelString", ["ReuseListBoard`2.ExpanPrefab"] = "~UIButton+SetLabelString",
            ["ReuseListBoard`2.SortPrefab"] = "null", ["CardBagFilter.m_filterPrefab"] = "~Animator", ["CardBagFilter.m_filterUnitPrefab"] = "~CardFilterUnit+TweenPosition",
            // main menu screens
            ["MainUIManager.m_nickNameLabel"] = "1*", ["VipManager.m_leftRight"] = "2*",
            ["ClanManager.mainBtn"] = "2*", ["ClanManager.m_lvs"] = "4*", ["ClanManager.m_mapTip"] = "4*",
            // the card bag (its sort menu: a toggle, then one button per sort method) and the card training panels.
            ["CardBagManager.SortCount"] = "14", ["CardBagManager.SortPrefab"] = "~UIButton+UISprite+Animator/Arrow=UISprite,0=UIButton,1=UIButton,2=UIButton,3=UIButton,4=UIButton,5=UIButton,6=UIButton,7=UIButton,8=UIButton,9=UIButton,10=UIButton,11=UIButton,12=UIButton,13=UIButton",
            ["CardBagManager.m_expandCardNotEnoughMsg"] = Msg("ERROR", "NOT_ENOUGH"), ["CardBagManager.m_expandCardLimitMsg"] = Msg("ERROR", "FULL"),
            ["CardBagManager.m_lockObj"] = "2*", ["CardBagManager.m_functionButton"] = "8*", ["CardBagManager.m_functionIcon"] = "3*",
            ["CardBagManager.m_functionLevel"] = "3*", ["CardBagManager.m_functionPlus"] = "3*", ["CardBagFilter.m_filterPrefab"] = "~Animator/Units",
            ["CardUnit.stars"] = "6*", ["CardUnit.m_btnName"] = "2*", ["CardUnit.m_btnNameDes"] = "2*", ["CardAllInfo.stars"] = "6*", ["CardAllInfo.m_stat"] = "7*", ["CardAllInfo.m_skTitle"] = "2*", ["CardAllInfo.m_skDes"] = "3*",
            ["CardAllInfo.m_arrows"] = "2*", ["CardInfoManager.m_allInfoPrefab"] = "~CardAllInfo", ["CardInfoManager.m_panels"] = "10*", ["CardInfoManager.m_btn_close_pos"] = "2*",
            ["CardInfoManager.m_train_from_stat"] = "7*", ["CardInfoManager.m_train_to_stat"] = "7*", ["CardInfoManager.m_train_expSlider_tween"] = "2*",
            ["CardInfoManager.m_rankup_item_icon"] = "1*", ["CardInfoManager.m_rankup_cur"] = "1*", ["CardInfoManager.m_rankup_need"] = "1*", ["CardInfoManager.m_rankup_item_over"] = "1*",
            ["CardInfoManager.m_rankup_lv_from"] = "2*", ["CardInfoManager.m_rankup_lv_to"] = "2*", ["CardInfoManager.m_rankup_from_stars"] = "6*", ["CardInfoManager.m_rankup_to_stars"] = "7*",
            ["CardInfoManager.m_skup_item_icon"] = "1*", ["CardInfoManager.m_skup_cur"] = "1*", ["CardInfoManager.m_skup_need"] = "1*", ["CardInfoManager.m_skup_item_over"] = "1*",
            ["CardInfoManager.m_skup_lv_from"] = "1*", ["CardInfoManager.m_skup_lv_to"] = "1*", ["CardInfoManager.m_skup_des"] = "3*",
            ["CardInfoManager.m_pskupSacIcons"] = "5*", ["CardInfoManager.m_pskupSacLevels"] = "5*", ["CardInfoManager.m_pskupSacPlusies"] = "5*",
            ["CardInfoManager.m_pskupDesTitle"] = "2*", ["CardInfoManager.m_pskup_expSlider_tween"] = "2*",
            ["CardInfoManager.m_fromWpStat"] = "7*", ["CardInfoManager.m_toWpStat"] = "7*", ["CardInfoManager.m_wpTargetYesNo"] = "2*", ["CardInfoManager.m_wpTargetEnchant"] = "3*",
            ["CardInfoManager.m_wpButtonName"] = "2*", ["CardInfoManager.m_wpButtonNameDes"] = "2*", ["CardInfoManager.m_wpItemPrefab"] = "~CardEquipItem",
            ["CardInfoManager.m_fromWpFit"] = "TweenAlpha", ["CardInfoManager.m_toWpFit"] = "TweenAlpha",
            ["CardInfoManager.m_glowIndexBtn"] = "3*", ["CardInfoManager.m_glowIndexLabel"] = "3*", ["CardInfoManager.m_glowIndexSprite"] = "3*", ["CardInfoManager.m_glowParamNames"] = Names("MainUI", "PARAM_MAX_HP", "PARAM_ATK", "PARAM_HEAL", "PARAM_CRT", "PARAM_CRT_DMG", "PARAM_TIME", "PARAM_ANGER"),
            ["CardInfoManager.m_glowDefaultBtnMsg"] = Des("MainUI", "GLOW_DEFAULT"), // a glow slot not chosen yet, a glow's stats (ParamDef order)
            ["CardInfoManager.m_glowItemPrefab"] = "UIButton+UILabel", ["CardInfoManager.m_glow_effect"] = "3*",
            ["CardInfoManager.m_refresh_curStat"] = "7*", ["CardInfoManager.m_refresh_toStat"] = "7*", ["CardInfoManager.m_refresh_toPt"] = "7*", ["CardInfoManager.m_refresh_keep"] = "7*",
            ["CardInfoManager.m_plus_icon"] = "2*", ["CardInfoManager.m_plus_before_pos"] = "2*", ["CardInfoManager.m_plus_now_next"] = "2*",
            ["GardenUpgradeManager.UpgradeName"] = "2*", // (the garden page, read on every item change the card panels make)
            ["CardInfoManager.m_fromPlusStat"] = "7*", ["CardInfoManager.m_toPlusStat"] = "7*", ["CardInfoManager.m_fromPlusStat2"] = "7*", ["CardInfoManager.m_toPlusStat2"] = "7*",
            // friends: four tabs (accepted, invited, inviting, search), tabs with their red dot, a sort menu, a row's eight button looks.
            ["FriendManager.TagCount"] = "4", ["FriendManager.TabPrefab"] = "-UIButton+SetLabelString/Tip", ["FriendManager.SortPrefab"] = "~Animator+UISprite/Arrow",
            ["FriendUnit.m_btnSprite"] = "8*",
            ["FriendUnit.m_btnLabelDes"] = Names("MainUI", "FRIEND_CANCEL", "FRIEND_INVITE", "FRIEND_HELPER", "FRIEND_GIFT", "FRIEND_GIFTED", "FRIEND_ACCEPT", "FRIEND_DELETE", "FRIEND_REJECT"),
            ["FriendUnit.buttonSingle"] = "objButtonSingle>", ["FriendUnit.buttonAccept"] = "objButtonAccept>", ["FriendUnit.buttonReject"] = "objButtonReject>", // each under the part the row shows or hides
            // mailbox: a tab per GiftType (official, friend, mission, shop), tabs with their red dot.
            ["MailUnit.m_friendMsg"] = Des("MainUI", "MAIL_FRIEND"), ["FriendManager.m_FBInviteMsg"] = Msg("NOTICE", "FriendManager.m_FBInviteMsg", "FB_INVITE_GIFT"),
            ["FriendManager.m_FBAcceptName"] = Des("MainUI", "FB_ACCEPT"), ["ClanCreateManager.m_createSureMsg"] = Msg("NOTICE", "ClanCreateManager.m_createSureMsg", "CLAN_CREATE_NOTE"),
            ["MailManager.TagCount"] = "4", ["MailManager.TabPrefab"] = "-UIButton+SetLabelString/Tip",
            // settings, help pages, sign-in bonus, back key
            ["GetKPManager.m_infoName"] = Names("MainUI", "KP_OPEN", "KP_DONE", "KP_WAIT", "KP_CLOSED"),
            ["HelpManager.m_tipUnitPrefab"] = "~BindAtlasLoader", ["HelpManager.m_tipUnitPrefab2"] = "~SetLabelString",
            ["GoogleMobileAdsManager.m_interstitialUnitId"] = "interstitial", // ads
            ["HintBox.m_boards"] = "4*", ["HintBox.m_waitSecond"] = "2", ["HintBox.m_flipSecond"] = "0.5", // the hint box's four boards
            // the bag's tabs carry their tip; the stone filter is its toggle and five filter buttons; the weapon
            // screen's lists; the bag row's four button looks; warnings with the texts the tables hold.
            ["BagManager.TabPrefab"] = "-UIButton+SetLabelString/Tip=UISprite", ["EnchantStoneBoardManager.m_filterCount"] = "5",
            ["EnchantStoneBoardManager.m_filterBtn"] = "UIButton+Animator+UISprite/0=UIButton,1=UIButton,2=UIButton,3=UIButton,4=UIButton",
            ["WeaponBagManager.m_enchantNumInMain"] = "4*", ["WeaponBagManager.m_enchantNumInStrong"] = "4*", ["WeaponBagManager.m_slotList"] = "3*",
            ["WeaponBagManager.m_slotFrame"] = "3*", ["WeaponBagManager.m_enchantPlayEffect"] = "3*", ["WeaponBagManager.m_evolveitems"] = "5*BindAtlasLoader",
            ["WeaponBagManager.m_strongitem"] = "10*", ["WeaponBagManager.m_strongStoneSprite"] = "2*", ["WeaponBagManager.m_strongStoneNumberList"] = "2*",
            ["WeaponBagManager.m_strongStoneItemList"] = "2*", ["WeaponBagManager.m_coverOnStrongStone"] = "2*", ["WeaponBagManager.m_strongStoneName"] = "2*",
            ["WeaponBagManager.m_strongStoneDesc"] = "2*", ["WeaponBagManager.m_wpItemPrefab"] = "~WeaponCutItem",
            ["BagUnit.m_btnSpriteByType"] = "4*", ["BagUnit.m_pieceObj"] = "2*",
            ["BagManager.m_expandItemNotEnoughMsg"] = Msg("CHARGE_CHECK_Title", "NOT_ENOUGH"), ["BagManager.m_expandItemLimitMsg"] = Msg("ERROR", "FULL"),
            ["BagManager.m_useBoxCheckMsg"] = Msg("NOTICE", "BagManager.m_useBoxCheckMsg", "BOX_KEY_USE"), ["BagManager.m_boxAgain"] = Des("MainUI", "BOX_AGAIN"),
            ["BagManager.m_piecePost"] = Des("MainUI", "PIECE_POST"), ["BagManager.m_soulPost"] = Des("MainUI", "SOUL_POST"),
            ["WeaponBagManager.m_expendWeaponLimitMsg"] = Msg("ERROR", "FULL"), ["WeaponBagManager.m_enchantMoneyNotEnough"] = Msg("ERROR", "NOT_ENOUGH"),
            ["WeaponBagManager.m_strongMoneyNotEnough"] = Msg("ERROR", "NOT_ENOUGH"), ["WeaponBagManager.m_evolveMoneyNotEnough"] = Msg("ERROR", "NOT_ENOUGH"),
            // shop (tabs: 0 goods, 1 secret stock, 2 paid, 3 VIP), VIP and sign-in; draw.
            ["ShopManager.TagCount"] = "4", ["ShopManager.TabPrefab"] = "-UIButton+SetLabelString/Tip", ["ShopManager.m_subObjs"] = "4*",
            ["ShopManager.m_refreshLabel"] = "3*", ["ShopManager.m_shopcoinNumber"] = "1*", ["ShopUnit.m_pieceObj"] = "2*", ["ShopUnit.m_buyDesc"] = "2*",
            ["VipManager.m_leftRight"] = "2*", ["VipManager.m_curVip"] = "1*", ["VipManager.m_curCharge"] = "1*", ["VipManager.m_needCharge"] = "1*", ["VipManager.m_showVip"] = "1*",
            ["SignManager.m_panels"] = "5*", ["SignManager.m_views"] = "5*", ["SignManager.m_tabs"] = "5*", ["SignManager.m_tips"] = "5*",
            ["SignManager.m_continueBtns"] = "7*", ["SignManager.m_continueBtnsString"] = "7*", ["SignManager.m_continueBarValueIndex"] = "7*",
            ["SignManager.m_signLabelName"] = "2*", ["SignManager.m_signLabelNameDes"] = "2*", ["SignManager.m_unitPrefab"] = "~SignUnit",
            ["SignManager.m_monthUnitPrefab"] = "~MonthUnit", ["SignUnit.m_pieceObj"] = "2*",
            ["DrawManager.m_coindrawid"] = "1", ["DrawManager.m_msgNodes"] = "3*", ["DrawManager.m_btnPos"] = "2*", ["DrawManager.m_iconR4"] = "5*",
            ["DrawManager.m_iconR3"] = "5*", ["DrawManager.m_icons"] = "10*", ["DrawManager.m_icons_new"] = "10*", ["DrawManager.m_showPic"] = "6*",
            ["DrawManager.m_newObjs"] = "1*", ["DrawManager.m_ghostPrefab"] = "~DrawGhost", ["DrawManager.m_allInfoPrefab"] = "~CardAllInfo",
            ["ShopManager.m_buySuccessMsg"] = Bill("SHOP", "BOUGHT"), ["ShopManager.m_buyNotEnoughMsg"] = Bill("SHOP", "LIMIT"), ["ShopManager.m_buyTargetFullMsg"] = Bill("SHOP", "FULL"),
            ["ShopManager.m_buyItemFullMsg"] = Bill("SHOP", "BAG_FULL"), ["ShopManager.m_buyCardFullMsg"] = Bill("SHOP", "CARD_FULL"), ["ShopManager.m_buyVIP2CheckMsg"] = Bill("SHOP", "VIP_BUY"),
            ["ShopManager.m_refreshSecretCheckMsg"] = Bill("SHOP", "REFRESH_FREE"), ["ShopManager.m_refreshSecretItemCheckMsg"] = Bill("SHOP", "REFRESH_ITEM"),
            ["ShopManager.m_refreshSecretVIPCheckMsg"] = Bill("SHOP", "REFRESH_COIN"), ["ShopManager.m_refreshSecretNotEnoughMsg"] = Bill("SHOP", "REFRESH_NOT_ENOUGH"),
            ["ShopManager.m_buyCashSuccessMsg"] = Bill("BILLING", "PAID"), ["ShopManager.m_buyCashFailMsg"] = Bill("BILLING", "UNPAID"),
            ["BillingCenter.m_billingFailMsg"] = Bill("BILLING", "BILLING_FAIL"), ["BillingCenter.m_billingUnavailabeMsg"] = Bill("BILLING", "BILLING_UNAVAILABLE"),
            ["BillingCenter.m_purchaseRetryMsg"] = Bill("BILLING", "BILLING_RETRY"), ["BillingCenter.m_purchaseRetryForceMsg"] = Bill("BILLING", "BILLING_RETRY"),
            ["BillingCenter.m_billingTimeOutMsg"] = Bill("BILLING", "BILLING_TIMEOUT"), ["DrawManager.m_drawOneMsg"] = Bill("DRAW", "DRAW_ONE"),
            ["DrawManager.m_drawTenMsg"] = Bill("DRAW", "DRAW_TEN"), ["DrawManager.m_drawFailNotEnoughMsg"] = Bill("DRAW", "DRAW_NOT_ENOUGH"), ["DrawManager.m_cardFullMsg"] = Bill("DRAW", "CARD_FULL"),
            ["SignManager.m_takeSuccessMsg"] = Bill("SIGN", "SIGN_TAKEN"), ["SignManager.m_takeFailMsg"] = Bill("SIGN", "SIGN_FAIL"),
            // the clan screens and chat.
            ["ClanDataManager.m_maxChatData"] = "100", ["ClanDataManager.leaderSpriteName"] = "3*",
            // a member's role (ClanHallManager's order), the invite types (ClanInviteType's), a clan row's apply button (VERIFY, FREE or PASSWORD, applied)
            ["ClanDataManager.leaderName"] = Names("MainUI", "CLAN_LEADER", "CLAN_SUB_LEADER", "CLAN_MEMBER"),
            ["ClanDataManager.inviteName"] = Names("MainUI", "CLAN_INVITE_FREE", "CLAN_INVITE_VERIFY", "CLAN_INVITE_PASSWORD", "CLAN_INVITE_CLOSE"),
            ["ClanGuildUnit.btnName"] = Names("MainUI", "CLAN_APPLY", "CLAN_JOIN", "CLAN_APPLIED"),
            ["ClanManager.Prefab"] = "6*~",
            ["ClanCreateManager.TabPrefab"] = "-UIButton+SetLabelString/Tip", ["ClanCreateManager.m_subPanels"] = "3*", ["ClanCreateManager.m_noPanels"] = "3*",
            ["ClanCreateManager.createCondition"] = "3*", ["ClanCreateManager.searchBtn"] = "2*", ["ClanCreateManager.m_searchTitles"] = "2*",
            ["ClanHallManager.TabPrefab"] = "-UIButton+SetLabelString/Tip", ["ClanHallManager.SortPrefab"] = "~Animator+UISprite+UIButton/Arrow=UISprite",
            ["ClanHallManager.m_subPanels"] = "4*", ["ClanHallManager.m_noPanels"] = "4*",
            ["ClanHallManager.m_infoEditButton"] = "2*", ["ClanHallManager.m_infoInput"] = "2*BoxCollider2D", ["ClanHallManager.m_changeInviteBtn"] = "2*", ["ClanHallManager.m_dedication"] = "2*",
            ["ClanHallManager.m_lvupLevel"] = "2*", ["ClanHallManager.m_lvupMemberMax"] = "2*", ["ClanHallManager.m_lvupMissionMax"] = "2*", ["ClanHallManager.m_lvupRouletteMax"] = "2*",
            ["ClanHallManager.m_lvupCloseAtFull"] = "1*", ["ClanHallManager.m_lvupOpenAtFull"] = "1*", ["MemberInfoWindow.m_btns"] = "5*", ["ClanMemberUnit.infos"] = "2*",
            ["ClanDonateView.m_donateUnit"] = "~ClanDonateUnit", ["GuildChatManager.m_autoQueryTime"] = "3", ["GuildChatManager.m_minQueryTime"] = "1", ["GuildChatManager.m_filterTab"] = "3*",
            ["ClanCreateManager.createName"] = "UIInput", ["ClanCreateManager.createInfo"] = "UIInput", ["GuildChatManager.m_comment"] = "UIInput", ["GuildChatManager.m_allChatWindow"] = "-", ["ClanGuildUnit.btnSpriteName"] = "3*",
            // a tab per mission open type (FROM_START shows with EVENT), per gallery element; tabs carry their red dot
            ["MissionUIManager.TagCount"] = "3", ["GalleryManager.TagCount"] = "4",
            ["MissionUIManager.TabPrefab"] = "-UIButton+SetLabelString/Tip", ["GalleryManager.TabPrefab"] = "-UIButton+SetLabelString/Tip",
            ["GalleryManager.m_leftRight"] = "2*", ["GalleryManager.m_takefavMsg"] = Msg("FAV_TAKE_TITLE", "FAV_TAKE"),
            ["GalleryUnit.raceNames"] = Names("MainUI", "RACE_HUMAN", "RACE_GOD", "RACE_ELF"),
            ["FaithManager.m_tabs"] = "3*", ["FaithManager.m_plusAtk"] = "4*", ["FaithManager.m_minAtk"] = "4*", ["FaithManager.m_relationName"] = Names("MainUI", "FAITH_PLUS", "FAITH_MINUS"),
            ["FaithManager.m_paramDefName"] = "7*", ["FaithManager.m_stat"] = "7*", ["FaithManager.m_totalSlider"] = "4*", ["FaithManager.m_curTotal"] = "4*",
            ["FaithManager.m_maxTotal"] = "4*", ["FaithManager.m_lvTotal"] = "4*", ["FaithManager.m_lvName"] = "4*", ["FaithManager.m_totalEffects"] = "16*",
            ["FaithManager.m_faithItemPrefab"] = "~FaithItem", ["FaithManager.m_performLabel"] = "TweenAlpha",
            ["FaithManager.m_favFullMsg"] = Msg("FAV_FULL_TITLE", "FAV_FULL"), ["FaithManager.m_faithGiveCheckMsg"] = Msg("FAV_GIVE_TITLE", "FAV_GIVE"),
            // the garden (three sites and the base house; each site's view in its own container, its parent's parent, which Apply shows)
            ["GardenManager.m_views"] = "3*Site>Frame>", ["GardenManager.m_titles"] = "3*", ["GardenManager.m_curLevel"] = "3*", ["GardenManager.m_curExp"] = "3*",
            ["GardenManager.m_maxExp"] = "3*", ["GardenManager.m_expBar"] = "3*", ["GardenManager.m_use"] = "3*", ["GardenManager.useSpriteName"] = "9*",
            ["GardenManager.m_gardenUnitPrefab"] = "~GardenUnit", ["GardenUnit.btnLabelName"] = "6*", ["GardenUnit.btnLabelNameDes"] = "6*",
            ["GardenUnit.needLabelName"] = "3*", ["GardenUnit.m_member"] = "4*", ["GardenUnit.m_timeLabelObj"] = "2*",
            ["GardenManager.m_gropCheckMsg"] = Msg("GARDEN_CROP_TITLE", "GARDEN_CROP"), ["GardenManager.m_gainVIPCheckMsg"] = Msg("GARDEN_GAIN_TITLE", "GARDEN_GAIN_VIP"),
            ["GardenManager.m_gainSuccessMsg"] = Msg("GARDEN_GAIN_TITLE", "GARDEN_GAIN"), ["GardenManager.m_gainFailMsg"] = Msg("GARDEN_GAIN_TITLE", "GARDEN_GAIN_FAIL"),
            ["GardenManager.m_resetCheckMsg"] = Msg("GARDEN_RESET_TITLE", "GARDEN_RESET"), ["GardenManager.m_resetFreeCheckMsg"] = Msg("GARDEN_RESET_TITLE", "GARDEN_RESET_FREE"),
            ["GardenManager.m_gainVIPCoinNotEnough"] = Msg("GARDEN_GAIN_TITLE", "NOT_ENOUGH"), ["GardenManager.m_gainVIPLVNotEnough"] = Msg("GARDEN_GAIN_TITLE", "GARDEN_VIP_LOW"),
            ["GardenUpgradeManager.UpgradeName"] = "2*", ["GardenUpgradeManager.m_mapBtn"] = "4*", ["GardenUpgradeManager.m_mapLabelObj"] = "4*",
            ["GardenUpgradeManager.buildTitleObj"] = "3*", ["GardenUpgradeManager.feedbackObj"] = "3*", ["GardenUpgradeManager.feedbackTime"] = "3*",
            // fusion rooms (three rooms) and the fusion panel
            ["RoomManager.m_units"] = "3*", ["RoomManager.btnLabelName"] = "4*", ["RoomManager.m_buySlotMsg"] = Msg("ROOM_EXPAND_TITLE", "ROOM_EXPAND"),
            ["RoomManager.m_finishCostMsg"] = Msg("ROOM_FINISH_TITLE", "ROOM_FINISH"), ["RoomManager.m_getCardMsg"] = Msg("ROOM_TAKE_TITLE", "ROOM_TAKE", "ROOM_TAKE_MUTATION"),
            ["CombineManager.m_cardIcons"] = "2*", ["CombineManager.m_itemIcons"] = "5*", ["CombineManager.m_leftStats"] = "8*", ["CombineManager.m_rightStats"] = "8*",
            ["CombineManager.m_leftNameRaceAndPassive"] = "3*", ["CombineManager.m_rightNameRaceAndPassive"] = "3*", ["CombineManager.m_leftLockObj"] = "9*",
            ["CombineManager.m_rightLockObj"] = "9*", ["CombineManager.m_pcts"] = "2*", ["CombineManager.btnLabelName"] = "3*",
            ["GardenUpgradeManager.m_upgradeFullMsg"] = Msg("GARDEN_UP_TITLE", "GARDEN_UP_FULL"), ["GardenUpgradeManager.m_feedbackMsg"] = Msg("GARDEN_FEEDBACK_TITLE", "GARDEN_FEEDBACK"),
            // more screens
            ["GardenUpgradeManager.curItemCount"] = "3*", ["GardenUpgradeManager.needItemCount"] = "3*", ["PartyManager.m_groupButton"] = "10*",
            ["PartyManager.m_onSpriteName"] = "2*", ["PartyManager.m_offSpriteName"] = "2*", ["PartyManager.m_groupMask"] = "5*",
            ["GardenUpgradeManager.nextCapacity"] = "3*", ["GardenUpgradeManager.curCapacity"] = "3*", ["GardenUpgradeManager.curItemTween"] = "3*",
            ["PartyManager.m_toggleMembers"] = "5*",
            ["PartyManager.m_members"] = "25*", ["PartyManager.m_faithColor"] = "4*", // the party page's places (five teams of five), ATK's colour by faith
            // stages (AP at 2 shop coins, as the server sells it), sweep window and result.
            ["StageManager.m_coinPerAP"] = "2", ["StageManager.m_sweepWindows"] = "-SweepChoiceWindows", ["StageManager.m_sweepResult"] = "-SweepResult",
            ["SweepChoiceWindows.SubItemIcon"] = "1*", ["SweepChoiceWindows.CostString"] = "2*", ["SweepResult.m_items"] = "3*", ["SweepItem.piece"] = "2*",
            ["SweepResult.m_level"] = "1*", ["SweepResult.m_maxTP"] = "1*", ["SweepResult.m_ap"] = "2*", ["SweepResult.m_cost"] = "2*", ["SweepResult.m_friend"] = "2*",
            ["SweepResult.m_tpLimit"] = "2*", ["SweepResult.m_leftRight"] = "2*",
            ["ReliveDialog.halting"] = "-", ["BaseDialog.showTween"] = "TweenAlpha", ["PlayAgain.showTween"] = "TweenAlpha", // the battle dialogs, no reborn pending
            ["MonsterTeam.m_mobs"] = "3*", ["MonsterUI.lockOnTween"] = "TweenScale", ["MonsterUI.m_jumpHpPrefab"] = "~JumpNumber", ["MobBuffIconList.m_iconPrefab"] = "~UISprite/Label=UILabel", ["JumpNumber.m_jump"] = "TweenPosition", ["DeckMarquee.m_tween"] = "TweenScale", // the monster slots
            ["DeckBase.m_cardPrefab"] = "~UNOCardForTap", ["BattleUIManager.m_heavyShake"] = "TweenPosition", // the hand's cards, the shake on a critical hit,
            ["DropItemList.itemPrefab"] = "~ResultDropBase", ["PassBonus.tween"] = "TweenScale", ["PlayAgain.adLoading"] = "-", // the result's gifts
            ["BattleLogic.heroes"] = "5*", ["BattleLogic.heroStatus"] = "-HeroStatusDialog", // the hero board's places (a team's five) and a hero's status
            ["DialogCaller.inviteFriend"] = "-", // what a given-up battle shows
            // mini-game: the tap effects beside the manager, a game object per PlayGroundType, a 4x4 board whose
            // Powers and Colors counts add up to 16 (the last colour is the four-colour card), four result count-ups.
            ["PlayGroundManager"] = "UIEffectCenter", ["PlayGroundManager.m_gameObjs"] = "3*@PlayerGround_Match;@MagicPlane;", ["PlayGroundManager.m_wordEffectScale"] = "[1,1,1]",
            ["PlayerGround_Match.Widgth"] = "4", ["PlayerGround_Match.Height"] = "4", ["PlayerGround_Match.Item"] = "2",
            ["PlayerGround_Match.Powers"] = "[4,4,4,4]", ["PlayerGround_Match.Colors"] = "[4,4,4,3,1]",
            ["PlayerGround_Match.m_cardPrefab"] = "~MatchCard", ["PlayerGround_Match.m_itemPrefab"] = "~MatchItem", ["PlayerGround_Match.m_rewardPrefab"] = "~MatchReward",
            ["MatchReward.m_prefab"] = "~SignUnit", ["PlayerGround_Match.m_memoryTween"] = "TweenAlpha", ["PlayerGround_Match.m_playTween"] = "TweenAlpha",
            ["PlayerGround_Match.m_comboTween"] = "TweenAlpha", ["PlayerGround_Match.m_resultTween"] = "TweenAlpha", ["PlayerGround_Match.m_resultRunNumber"] = "4*",
            ["PlayerGround_Match.m_timeLabelObjs"] = "2*",
            // MagicPlane: the board's widget and the collider it turns off while scoring, a cell prefab 100 pixels wide that flips and shines.
            ["MagicPlane"] = "UIWidget+BoxCollider2D", ["MagicPlane.prefab"] = "~MagicCell", ["MagicCell.cellSize"] = "100",
            ["MagicCell.flipTween"] = "TweenScale", ["MagicCell.shineTween"] = "TweenAlpha",
            // tutorial: the tutorial's parts beside its update center; its steps (NormalOrder bits: T1 the starting card
            // chosen, T2 the first battle fought) show an object, unlock a button and set an animator value as they are done.
            ["NewbieUpdateCenter"] = "NewbieInitCard+NewbieGoBattle+NewbieProgress+NewbieSkip",
            ["NewbieUpdateCenter.m_list"] = "3*NewbieObjectControl;NewbieButtonControl;NewbieAnimatorControl+Animator",
            ["NewbieObjectControl.Need"] = "[{\"m_type\":\"NormalOrder\",\"mask\":\"T1\"}]", ["NewbieObjectControl.m_objs"] = "1*",
            ["NewbieButtonControl.Need"] = "[{\"m_type\":\"NormalOrder\",\"mask\":\"T2\"}]", ["NewbieButtonControl.m_buttons"] = "1*",
            ["NewbieAnimatorControl.Need"] = "[{\"m_type\":\"NormalOrder\",\"mask\":\"T1\"}]",
            ["NewbieAnimatorControl.m_fitEvent"] = "{\"m_type\":\"Int\",\"m_paramName\":\"Step\",\"param\":1}", ["NewbieAnimatorControl.m_notfitEvent"] = "{\"m_type\":\"Int\",\"m_paramName\":\"Step\",\"param\":0}",
            ["NewbieGoBattle.stageId"] = "11", ["NewbieGoBattle.waveIds"] = "[1]",
            ["NewbieProgress.m_value"] = "2", ["NewbieProgress.m_bSave"] = "true", ["NewbieProgress.Need"] = "[{\"m_type\":\"NormalOrder\",\"mask\":\"T1\"}]",
            ["NewbieSkip.m_conditions"] = "[{\"m_type\":\"NormalOrder\",\"mask\":3}]", ["NewbieSkip.m_bSave"] = "true",
        };

        static string Des(string category, string tag) { return "{\"m_category\":\"" + category + "\",\"m_nameStrTag\":\"" + tag + "\"}"; }
        static string Bill(string title, string content) { return Box("Billing", title, content); } // shop and draw
        static string Msg(string title, string content, string sub = null) { return Box("SystemMsg", title, content, sub); }
        static string Box(string category, string title, string content, string sub = null) { return "{\"title\":" + Des(category, title) + ",\"content\":" + Des(category, content) + (sub == null ? "" : ",\"sub_content\":" + Des(category, sub)) + "}"; }
        static string Names(string category, params string[] tags) { return "[" + string.Join(",", tags.Select(k => Des(category, k))) + "]"; } // a DesName array's texts
        static readonly System.Text.Json.JsonSerializerOptions JsonValue = new System.Text.Json.JsonSerializerOptions { IncludeFields = true, Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() } };

        public static string Server = "http://127.0.0.1:5080/";
        static string Url(string old) { return new Uri(new Uri(Server), new Uri(old).AbsolutePath.TrimStart('/')).ToString(); }

        // The addresses the code names ("Type.field"), each made to point at Server.
        public static readonly Dictionary<string, Func<string, string>> Settings = new Dictionary<string, Func<string, string>>
        {
            ["UnityWebRequest.baseURL"] = Url,
            ["AssetBundleDownloadManager.m_protocol"] = old => new Uri(Server).Scheme,
            ["AssetBundleDownloadManager.m_host"] = old => new Uri(Server).Authority,
            ["NetworkCore.serverURL"] = Url,
            ["ObraRo.PageRoot"] = Url,
            ["UniWebViewManager.baseURL"] = Url, // the announcement page
        };

        /// <summary>The components the stage tables made, in order (placeholders aside).</summary>
        public static readonly List<Component> Objects = new List<Component>();
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        static Dictionary<string, Type> s_Types;
        public static Type FindType(string name)
        {
            if (s_Types == null)
            {
                s_Types = new Dictionary<string, Type>();
                foreach (var a in new[] { Assembly.Load("Game"), typeof(GameObject).Assembly })
                    foreach (var t in a.GetTypes()) if (!t.IsNested) s_Types.TryAdd(t.Name, t);
            }
            return s_Types.TryGetValue(name, out var r) ? r : null;
        }

        static FieldInfo Setting(string key)
        {
            int i = key.IndexOf('.');
            return FindType(key.Substring(0, i))?.GetField(key.Substring(i + 1), All);
        }

        /// <summary>Sets the server, data folder and resources folder, the static address settings and the stage loader.</summary>
        public static void Setup(string server, string dataPath, string resources)
        {
            Server = server.EndsWith("/") ? server : server + "/";
            Application.SetPersistentDataPath(dataPath);
            Resources.SetRoot(resources);
            Application.sceneBuilder = Load;
            foreach (var s in Settings)
            {
                var f = Setting(s.Key);
                if (f == null) Console.WriteLine("Setting not in the build: " + s.Key);
                else if (f.IsStatic) f.SetValue(null, s.Value((string)f.GetValue(null)));
            }
        }

        static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
        static double s_Last;
        /// <summary>One frame with the real time elapsed since the last one (at most a third of a second, as the engine caps it).</summary>
        public static void Frame()
        {
            double now = s_Clock.Elapsed.TotalSeconds;
            EngineLoop.Tick((float)Math.Min(now - s_Last, 1 / 3.0));
            s_Last = now;
        }

        /// <summary>Builds the stage's table: its objects, their fields filled, then activated (Awake, OnEnable).</summary>
        public static void Load(string stage)
        {
            Objects.RemoveAll(c => !c);
            if (!Stages.TryGetValue(stage, out var table)) { Console.WriteLine("No table for stage " + stage); return; }
            Console.WriteLine("Stage " + stage);
            var made = new List<Component>();
            var built = new List<GameObject>();
            foreach (var line in table)
            {
                var parts = line.Split(':');
                var root = Make(parts[0].Trim(), built, made, parts.Length > 1);
                if (parts.Length > 1) foreach (var e in parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries)) Make(e, built, made, false, root);
            }
            Objects.AddRange(made);
            foreach (var c in made) Fill(c, c, new[] { c.GetType() });
            foreach (var w in Wires)
            {
                string[] from = w.Key.Split('.'), to = w.Value.Split('.');
                object source = made.Find(c => c.GetType().Name == from[0]);
                for (int i = 1; i < from.Length - 1; i++) source = source?.GetType().GetField(from[i]).GetValue(source);
                var f = source?.GetType().GetField(from[^1]);
                object v = f == null ? null : to.Length < 2 ? Convert.ChangeType(w.Value, f.FieldType) : Find(to[0]) is MonoBehaviour target ? new EventDelegate(target, to[1]) : null;
                if (v == null) continue;
                if (f.GetValue(source) is List<EventDelegate> l) l.Add((EventDelegate)v); else f.SetValue(source, v);
            }
            foreach (var go in built) if (go.transform.parent == null) go.SetActive(true);
        }

        static GameObject Make(string entry, List<GameObject> built, List<Component> made, bool always, GameObject parent = null)
        {
            int slash = entry.IndexOf('/');
            if (slash > 0)
            {
                parent = built.Find(g => g.name == entry.Substring(0, slash));
                entry = entry.Substring(slash + 1);
                if (parent == null) return null;
            }
            bool off = entry.StartsWith("~"); // "~entry": kept inactive, as its page is in the scene until it opens
            entry = entry.TrimStart('~');
            int eq = entry.IndexOf('=');
            var names = entry.Substring(eq + 1).Split('+');
            var types = names.Select(n => FindType(n) ?? Missing(n)).Where(t => t != null).ToList();
            if (types.Count == 0 && !always) return null;
            var go = new GameObject(eq > 0 ? entry.Substring(0, eq) : names[0]);
            if (parent != null) go.transform.SetParent(parent.transform, false); else go.SetActive(false);
            if (off) go.SetActive(false);
            built.Add(go);
            foreach (var t in types) Add(go, t, made);
            return go;
        }

        static Type Missing(string name) { Console.WriteLine("Not in the build: " + name); return null; }

        // Adds the component (the engine adds what its [RequireComponent] names) and sets its address settings.
        static Component Add(GameObject go, Type t, List<Component> made)
        {
            if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) { Console.WriteLine("Not a component: " + t.Name); return null; }
            var have = go.GetComponent(t);
            if (have) return have;
            var c = go.AddComponent(t);
            if (Part(t, "") is string beside)
                foreach (var b in beside.Split('+')) if (PartType(b, t) is Type bt) Add(go, bt, made);
            foreach (var s in Settings)
                if (s.Key.StartsWith(t.Name + "."))
                {
                    var f = Setting(s.Key);
                    if (f != null && !f.IsStatic) f.SetValue(c, s.Value((string)f.GetValue(c)));
                }
            made?.Add(c);
            return c;
        }

        // The fields the engine would fill from the scene: public or [SerializeField], not static or readonly.
        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t.Namespace != "UnityEngine"; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false))
                        yield return f;
        }

        static bool Unit(Type t)
        {
            return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
        }

        static Type Element(Type t) { return t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null; }

        static bool Plain(Type t)
        {
            return (t.IsClass || t.IsValueType && !t.IsPrimitive && !t.IsEnum) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && (t.Assembly == typeof(GameObject).Assembly || t.Assembly.GetName().Name == "Game");
        }

        // Null fields get what a scene would give: a component or object gets the owner's child of the
        // field's name, else what Parts says, else the stage's object of that type, else a blank
        // placeholder; strings, arrays, lists and serializable classes left null become empty ones
        // (or hold as many objects as Parts says).
        static void Fill(object target, Component owner, Type[] chain)
        {
            foreach (var f in Fields(target.GetType()))
            {
                Type t = f.FieldType, e = Element(t);
                object v = f.GetValue(target);
                string part = Part(target.GetType(), "." + f.Name);
                if (part == "null") continue;
                // A warning box's texts (no entry here): SystemMsg's NOTICE and "<Owner>.<field>".
                if (part == null && t.Name == "UIWarningMsg") part = Msg("NOTICE", f.DeclaringType.Name + "." + f.Name);
                if (part != null && (part.StartsWith("{") || part.StartsWith("["))) { f.SetValue(target, System.Text.Json.JsonSerializer.Deserialize(part, t, JsonValue)); continue; }
                if (part != null && (t.IsPrimitive || t == typeof(string))) { f.SetValue(target, Convert.ChangeType(part, t, System.Globalization.CultureInfo.InvariantCulture)); continue; }
                // An abstract component field (a dialog's tween) takes the concrete type its Parts entry names.
                if (part != null && !Unit(t) && typeof(Component).IsAssignableFrom(t) && PartType(part, target.GetType()) is Type pt && t.IsAssignableFrom(pt)) t = pt;
                if (Unit(t)) { if (!(v as Object)) f.SetValue(target, Child(owner, f.Name, t) ?? (part == null ? Lookup(t, owner) : null) ?? Blank(t, f.Name, owner, chain, part, target.GetType())); continue; }
                int n = part != null && part.Contains('*') ? int.Parse(part.Substring(0, part.IndexOf('*'))) : 0;
                if (v != null && !(n > 0 && ((IList)v).Count == 0)) continue;
                if (t == typeof(string)) v = "";
                else if (e != null)
                {
                    var items = Enumerable.Range(0, n).Select(i => Unit(e) ? Blank(e, f.Name + i, owner, chain, part.Substring(part.IndexOf('*') + 1).Split(';')[i % (part.Count(ch => ch == ';') + 1)], target.GetType()) : e == typeof(string) ? "" : e.IsValueType ? New(e, owner, chain, f.Name + i) ?? Activator.CreateInstance(e) : New(e, owner, chain, f.Name + i)).ToArray();
                    var l = t.IsArray ? Array.CreateInstance(e, items.Length) : (IList)Activator.CreateInstance(t);
                    for (int i = 0; i < items.Length; i++) if (t.IsArray) l[i] = items[i]; else l.Add(items[i]);
                    v = l;
                }
                else if ((v = New(t, owner, chain)) == null) continue;
                f.SetValue(target, v);
            }
        }

        // A serializable class's new object, its fields filled the same way; a list's item (named) with
        // objects of its own gets them under a holder of its name.
        static object New(Type t, Component owner, Type[] chain, string item = null)
        {
            if (!Plain(t) || chain.Contains(t) || t.IsClass && t.GetConstructor(Type.EmptyTypes) == null) return null;
            var v = Activator.CreateInstance(t);
            if (item != null && Fields(t).Any(x => Unit(x.FieldType))) { var holder = new GameObject(item); holder.transform.SetParent(owner.transform, false); owner = holder.transform; }
            Fill(v, owner, chain.Append(t).ToArray());
            return v;
        }

        // The Parts entry for the type or its nearest base type.
        static string Part(Type t, string field)
        {
            for (; t != null; t = t.BaseType) if (Parts.TryGetValue(t.Name + field, out string p)) return p;
            return null;
        }

        // A type name in Parts; "$i" is the i-th type argument of the owner's generic base, "$i$j" that type's j-th.
        static Type PartType(string name, Type owner)
        {
            if (!name.StartsWith("$")) return FindType(name);
            foreach (var i in name.Split('$', StringSplitOptions.RemoveEmptyEntries))
            {
                while (owner != null && !owner.IsGenericType) owner = owner.BaseType;
                if (owner == null) return null;
                owner = owner.GetGenericArguments()[int.Parse(i)];
            }
            return owner;
        }

        static object Child(Component owner, string name, Type t)
        {
            var ch = owner.transform.Find(name);
            if (ch == null) return null;
            return t == typeof(GameObject) ? ch.gameObject : (object)ch.GetComponent(t);
        }

        static object Lookup(Type t, Component owner)
        {
            if (t == typeof(GameObject) || t == typeof(Transform)) return null;
            var own = owner.GetComponent(t);
            return own ? own : Objects.FirstOrDefault(c => c && t.IsInstanceOfType(c));
        }

        // A blank object named after the field under its owner ("Outer>Inner>…": under new containers of
        // those names, its parent's parent and its parent), carrying a component of the type, its own
        // fields filled the same way; none for a type already on the chain (no loops).
        static object Blank(Type t, string name, Component owner, Type[] chain, string part = null, Type of = null)
        {
            if (chain.Contains(t) || chain.Length > 4) return null;
            if (part != null && part.StartsWith("@")) return Lookup(FindType(part.Substring(1)), owner) is Component at ? (t == typeof(GameObject) ? at.gameObject : (object)at) : null;
            var holder = owner.transform;
            var outer = (part ?? "").Split('>');
            part = part == null ? null : outer[^1];
            foreach (var c in outer.SkipLast(1)) { var g = new GameObject(c); g.transform.SetParent(holder, false); holder = g.transform; }
            var go = new GameObject(name);
            go.transform.SetParent(holder, false);
            if (part != null && part.StartsWith("~")) EngineLoop.MarkPrefab(go);
            else if (part != null && part.StartsWith("-")) go.SetActive(false);
            var spec = (part ?? "").TrimStart('~', '-').Split('/');
            var types = spec[0].Split('+', StringSplitOptions.RemoveEmptyEntries).Select(n => PartType(n, of)).Append(t);
            foreach (var pt in types.Where(x => x != null && x != typeof(GameObject) && x != typeof(Transform))) Add(go, pt, null);
            foreach (var ch in spec.Skip(1).SelectMany(s => s.Split(',')))
            {
                var kv = ch.Split('=');
                int d = kv[0].LastIndexOf('.');
                var under = d < 0 ? go.transform : go.transform.Find(kv[0].Substring(0, d).Replace('.', '/'));
                Blank(typeof(GameObject), kv[0].Substring(d + 1), under, chain, kv.Length > 1 ? kv[1] : null, of);
            }
            foreach (var c in go.GetComponents<Component>()) if (!(c is Transform)) Fill(c, c, chain.Append(c.GetType()).ToArray());
            return t == typeof(GameObject) ? go : t == typeof(Transform) ? go.transform : (object)go.GetComponent(t);
        }

        /// <summary>The stage's component of that type name (else any active one), or null.</summary>
        public static Component Find(string typeName)
        {
            return Objects.FirstOrDefault(c => c && c.GetType().Name == typeName)
                ?? Object.FindObjectsOfType(typeof(Component)).Cast<Component>().FirstOrDefault(c => c.GetType().Name == typeName);
        }
    }
}
