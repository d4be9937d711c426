/*
 * String constants naming response protocols, the values a response's "protocol" field carries and
 * the keys handlers register under with WebResponseDispatcher. Being const, each value is copied
 * into the code that uses it at compile time. Several shown registrations use string literals
 * equal to these values rather than the constants, so changing a value here does not change those
 * keys. Matching is by exact string, so the value, not the constant's name, is what counts.
 */
using UnityEngine;

/// <summary>
/// Holds only constants and is not instantiated in the shown code.
/// </summary>
public class OPCode
{
    /// <summary>
    /// Equal to the key NetworkErrorResponse registers. That handler splits the payload into
    /// protocol/JSON pairs and queues each pair as a separate response.
    /// </summary>
    public const string MULTI_RESPONSE = "MultiResponse";
    //1. UserInfo
    public const string TOUCH_SERVER_RESPONSE = "TouchServerResponse";
    public const string REGISTER_RESPONSE = "RegisterResponse";
	public const string LOGIN_RESPONSE = "LoginResponse";
	public const string SIMPLE_ISNEW_RESPONSE = "SimpleIsNewResponse";
	/// <summary>
	/// The value's spelling differs from the constant's name. Since matching is exact, keep the
	/// value identical to what the server sends.
	/// </summary>
	public const string SESSIONKEY_RESPONSE = "SessionKeyRespone";
	/// <summary>
	/// These three values equal the literals NetworkErrorResponse registers, as does MULTI_RESPONSE
	/// above.
	/// </summary>
	public const string ERROR_RESONSE = "ErrorResponse";
	public const string ERROR_RESONSE_CODE = "ErrorResponseCode";
	public const string MAINTAIN_RESONSE = "MaintainResponse";
	public const string SYNCAP_RESONSE = "SyncAPResponse";
	public const string SYNCVER_RESPONSE = "SyncVerResponse";
	public const string SYNCVER_SINGLE_RESPONSE = "SyncVerSingleResponse";
	/// <summary>
	/// Equal to the literal UserProfileManager registers for HandleSync.
	/// </summary>
	public const string SYNCPARAM_RESPONSE = "SyncParamResponse";
	public const string FRIEND_LIST_RESPONSE = "FriendListResponse";
	public const string FRIEND_SEARCH_RESPONSE = "FriendSearchResponse";
	public const string FRIEND_STATE_RESPONSE = "FriendStateResponse";
	public const string FRIEND_RECOMMEND_RESPONSE = "FriendRecommendResponse";
	public const string FRIEND_GIFT_RESPONSE = "FriendGiftResponse";
	public const string FRIEND_QUERY_FB_RESPONSE = "QueryFBResponse";
	public const string FRIEND_FB_INVITE_RESPONSE = "FBInviteResponse";
	public const string GIFT_LIST_RESPONSE = "GiftListResponse";
	public const string GIFT_TAKE_RESPONSE = "GiftTakeResponse";
	public const string GIFT_RESPONSE = "GiftResponse";
	/// <summary>
	/// Several categories come as an "All", a single and a "CheckSum" variant: items, random items,
	/// cards, favourites, weapons, enchant stones, gardens, missions and guilds.
	/// </summary>
	public const string GIFT_CHECKSUM_RESPONSE = "GiftCheckSumResponse";
	public const string QUERYITEM_ALL_RESPONSE = "QueryItemAllResponse";
	public const string QUERYRANDOMITEM_ALL_RESPONSE = "QueryRandomItemAllResponse";
	public const string EXPAND_BAG_SIZE_RESPONSE = "ExpandBagSizeResponse";
	public const string QUERYITEM_CHECKSUM_RESPONSE = "QueryItemCheckSumResponse";
	public const string QUERYITEM_RESPONSE = "QueryItemResponse";
	public const string QUERYRANDOMITEM_RESPONSE = "QueryRandomItemResponse";
	public const string QUERYRANDOMITEM_CHECKSUM_RESPONSE = "QueryRandomItemCheckSumResponse";
	public const string ITEM_USE_RESPONSE = "ItemUseResponse";
	public const string SELL_ITEM_RESPONSE = "SellItemResponse";
	public const string QUERY_SIGN_RESPONSE = "QuerySignResponse";
	public const string SIGN_TAKE_RESPONSE = "SignTakeResponse";
	public const string GET_KP_RESPONSE = "GetKPResponse";
	public const string SIMPLE_DRAW_RESPONSE = "SimpleDrawResponse";
	public const string DRAW_ONE_RESPONSE = "DrawOneResponse";
	public const string DRAW_TEN_RESPONSE = "DrawTenResponse";
	public const string QUERY_DRAW_EVENT_RESPONSE = "QueryDrawEventResponse";
	public const string SIMPLE_QUERYCARD_RESPONSE = "SimpleQueryCardResponse";
	public const string QUERYCARD_ALL_RESPONSE = "QueryCardAllResponse";
	public const string QUERYCARD_RESPONSE = "QueryCardResponse";
	public const string EXPAND_CARD_SIZE_RESPONSE = "ExpandCardSizeResponse";
	public const string SELL_CARD_RESPONSE = "SellCardResponse";
	public const string CARD_ADD_EXP_RESPONSE = "CardAddexpResponse";
	public const string CARD_RANK_UP_RESPONSE = "CardRankUpResponse";
	public const string CARD_SKILL_UP_RESPONSE = "CardSkillUpResponse";
	public const string CARD_PSKILL_UP_RESPONSE = "CardPSkillUpResponse";
	public const string CARD_REFRESH_RESPONSE = "CardRefreshResponse";
	public const string CARD_PLUS_RESPONSE = "CardPlusResponse";
	public const string USERCARD_RESPONSE = "UserCardResponse";
	public const string QUERYCARD_CHECKSUM_RESPONSE = "QueryCardCheckSumResponse";
	public const string QUERYFAV_ALL_RESPONSE = "QueryFavAllResponse";
	public const string QUERYFAV_CHECKSUM_RESPONSE = "QueryFavCheckSumResponse";
	public const string QUERYFAV_RESPONSE = "QueryFavResponse";
	public const string ADD_FAV_RESPONSE = "AddFavResponse";
	public const string TAKE_FAV_RESPONSE = "TakeFavResponse";
	public const string SIMPLE_COMBINE_RESPONSE = "SimpleCombineResponse";
	public const string SIMPLE_QUERY_ROOM_RESPONSE = "SimpleQueryRoomResponse";
	public const string SHOP_RESPONSE = "ShopResponse";
	public const string SHOP_COUNT_RESPONSE = "ShopCountQueryResponse";
	public const string REBORN_RESPONSE = "RebornResponse";
	/// <summary>
	/// This constant and the next lack the _RESPONSE suffix, yet their values end in "Response"
	/// like the rest.
	/// </summary>
	public const string SIMPLE_QUERY_SELF = "SimpleQuerySelfResponse";
	public const string CHANGE_NICK_NAME = "ChangeNickNameResponse";
	public const string WEAPON_REGISTER_RESPONSE = "WeaponRegisterResponse";
	public const string WEAPON_STRONG_RESPONSE = "WeaponStrongResponse";
    public const string WEAPON_EVOLVE_RESPONSE = "WeaponEvolveResponse";
	public const string WEAPON_CUT_RESPONSE = "WeaponCutResponse";
	public const string WEAPON_ENCHANT_RESPONSE = "WeaponEnchantResponse";
	public const string QUERYWEAPON_ALL_RESPONSE = "QueryWeaponAllResponse";
	public const string EXPAND_WEAPON_SIZE_RESPONSE = "ExpandWeaponSizeResponse";
	public const string SELL_WEAPON_RESPONSE = "SellWeaponResponse";
	public const string WEAPON_EXCHANGE_RESPONSE = "WeaponExchangeResponse";
	public const string QUERYWEAPON_CHECKSUM_RESPONSE = "QueryWeaponCheckSumResponse";
	/// <summary>
	/// The value says "QuerySingleWeapon" while the name says only QUERYWEAPON. Look up by value.
	/// </summary>
	public const string QUERYWEAPON_RESPONSE = "QuerySingleWeaponResponse";
	public const string SIMPLE_QUERY_FARM_RESPONSE = "SimpleQueryFarmResponse";
	public const string PREPAREBATTLE_RESPONSE = "PrepareBattleResponse";
	public const string BATTLE_END_RESPONSE = "BattleEndResponse";
	public const string BATTLE_END_ERROR_RESPONSE = "BattleEndErrorResponse";
	public const string BATTLE_STATISTIC_RESPONSE = "BattleStatisticResponse";
	/// <summary>
	/// The value carries "All" although the name does not.
	/// </summary>
	public const string QUERY_GATE_RESPONSE = "QueryGateAllResponse";
	public const string LOAD_STRANGER_RESPONSE = "LoadStrangerResponse";
	public const string QUERY_SWEEP_RESPONSE = "QuerySweepResponse";
	public const string STAGE_SWEEP_RESPONSE = "StageSweepResponse";
	public const string QUERY_SINGLE_STAGE_RESPONSE = "QuerySingleStageResponse";
	/// <summary>
	/// Stages have a single-stage and a checksum value here, but no "All" value of their own.
	/// </summary>
	public const string QUERY_STAGE_CHECK_SUM_RESPONSE = "QueryStageCheckSumResponse";
    public const string RECOVERAP_RESPONSE = "RecoverAPResponse";
    public const string QUERY_PARTY_RESPONSE = "QueryPartyResponse";
    public const string MOD_PARTY_RESPONSE = "ModPartyResponse";
	public const string CREATE_ENCHANT_STONE_RESPONSE = "CreateEnchantStoneResponse";
	public const string QUERYENCHANTSTONE_ALL_RESPONSE = "QueryEnchantStoneAllResponse";
	public const string QUERYENCHANTSTONE_CHECKSUM_RESPONSE = "QueryEnchantStoneCheckSumResponse";
	public const string QUERYENCHANT_RESPONSE = "QuerySingleEnchantStoneResponse";
	public const string QUERYENCHANTTEMPLATE_RESPONSE = "QueryEnchantStoneTemplateResponse";

    
	public const string QUERY_GARDEN_ALL_RESPONSE = "QueryGardenAllResponse";
	public const string QUERY_GARDEN_RESPONSE = "QueryGardenResponse";
	public const string QUERY_GARDENINFO_RESPONSE = "QueryGardenInfoResponse";
	public const string QUERY_GARDEN_CHECKSUM_RESPONSE = "QueryGardenCheckSumResponse";
	public const string GARDEN_FEEDBACK_RESPONSE = "GardenFeedBackResponse";
	public const string GARDEN_GAIN_RESPONSE = "GardenGainResponse";
	public const string QUERY_NEWBIE_RESPONSE = "QueryNewbieResponse";
	public const string NEWBIE_INIT_TEAM_RESPONSE = "NewbieInitTeamResponse";
	public const string NEWBIE_SYNC_RESPONSE = "SyncNewbieResponse";
	public const string NEWBIE_CARD_RESPONSE = "NewbieCardResponse";
	public const string SYNC_MISSION_DATE_RESPONSE = "SyncMissionDateResponse";
	public const string MISSOIN_GET_GIFT_RESPONSE = "MissionGetGiftResponse";
	/// <summary>
	/// These four mission constants omit _RESPONSE in their names, but their values include it.
	/// </summary>
	public const string QUERY_MISSION_ALL = "QueryMissionAllResponse";
	public const string QUERY_MISSION_CHECK_SUM = "QueryMissionCheckSumResponse";
	public const string QUERY_MISSION_SINGLE = "QuerySingleMissionResponse";
	public const string QUERY_MISSION_VALUE = "QueryMissionValueResponse";
	public const string COMBINE_RESPONSE = "CombineResponse";
	public const string QUERY_ROOM_RESPONSE = "QueryRoomResponse";
	public const string TAKE_ROOM_RESPONSE = "TakeRoomResponse";
	public const string EXPAND_ROOM_SIZE_RESPONSE = "ExpandRoomSizeResponse";
	public const string BILLING_ORDER_RESPONSE = "BillingOrderResponse";
	public const string BILLING_EXCHANGE_RESPONSE = "BillingExchangeResponse";
	public const string BILLING_CHECK_RESPONSE = "BillingCheckResponse";
	public const string QUERY_PLAYGROUND_RESPONSE = "QueryPlayGroundResponse";
	public const string DROP_TEST_RESPONSE = "DropTestResponse";
	public const string CREATE_ACCOUNT_RESPONSE = "CreateAccountResponse";
	public const string TEST_CLEAR_STAGE_RESPONSE = "TestClearStageResponse";
	public const string SYNC_MARQUEE_RESPONSE = "SyncMarqueeResponse";
	/// <summary>
	/// Guild lookups split into guild info, totals, public info, member lists (self, all, single)
	/// and applicant lists (all, single).
	/// </summary>
	public const string QUERY_GUILD_RESPONSE = "QueryGuildInfoResponse";
	public const string QUERY_GUILD_TOTAL_RESPONSE = "QueryTotalGuildResponse";
	public const string QUERY_PUBLIC_GUILD_RESPONSE = "QueryPublicGuildInfoResponse";
	public const string QUERY_SELF_MEMBER_RESPONSE = "QuerySelfMemberInfoResponse";
	public const string QUERY_MEMBER_RESPONSE = "QueryMemberInfoResponse";
	public const string QUERY_MEMBER_SINGLE_RESPONSE = "QueryMemberInfoSingleResponse";
	public const string QUERY_APPLY_MEMBER_RESPONSE = "QueryApplyMemberInfoResponse";
	public const string QUERY_APPLY_MEMBER_SINGLE_RESPONSE = "QueryApplyMemberInfoSingleResponse";
	public const string QUERY_CHAT_RESPONSE = "QueryChatResponse";
	public const string POST_COMMENT_RESPONSE = "PostCommentResponse";
	public const string QUERY_GUILD_RESOURCE_RESPONSE = "QueryGuildResourceResponse"; 
	public const string QUERY_GUILD_CHECKSUM_RESPONSE = "QueryGuildCheckSumResponse";
	/// <summary>
	/// The value starts with "Clan" although the constant is named DONATE.
	/// </summary>
	public const string DONATE_RESPONSE = "ClanDonateResponse";
	
	public const string AD_RETURN_RESPONSE = "ADReturnResponse";

}
