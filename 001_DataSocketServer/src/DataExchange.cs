using System.Collections.Generic;



public class PrepareBattleRequest
{
	public int stageid;
	
	public int friendID;
	
	public int friendTemplate;
	
	public List<int> heroTemplate;
	
	public List<int> heroLv;
	
	public List<int> heroSKLv;
	
	public List<int> heroHp;
	
	public List<int> heroAtk;
	
	public List<int> heroHeal;
	
	public List<int> heroCrt;
	
	public List<int> heroCrtDmg;
	
	public PrepareBattleRequest()
	{
		heroTemplate = new List<int>();
		heroLv = new List<int>();
		heroSKLv = new List<int>();
		heroAtk = new List<int>();
		heroHeal = new List<int>();
		heroCrt = new List<int>();
		heroCrtDmg = new List<int>();
		heroHp = new List<int>();
	}

	public void AddHero(int cardId)
	{
		if (-1 >= cardId)
			return;

		CardPacket card = CardManager.Ins.GetCard(cardId);
		PlayerTemplate template = card.GetPlayerTemplate();
		if (null == template)
			return;

		CharAttr attr = card.GetCharAttr();
		if (null == attr)
			return;

		heroTemplate.Add(template.ID);
		heroLv.Add(Formula.CardLevelByExp( card.exp, template.m_InBorn ));
		heroSKLv.Add(card.sklv);

		CharAbility ability = attr.TotalAbility;
		heroHp.Add(ability.Param[(int)PlayerParam.P_HP]);
		heroAtk.Add(ability.Param[(int)PlayerParam.P_ATK]);
		heroHeal.Add(ability.Param[(int)PlayerParam.P_RESTORE]);
		heroCrt.Add(ability.Param[(int)PlayerParam.P_CRT]);
		heroCrtDmg.Add(ability.Param[(int)PlayerParam.P_CRTDMG]);
	}

}


public class PrepareBattleResponse
{
	
	public List<int> wavelist;
	
	public int paramver;

	public int statisticId;

	
}


public class BattleEndRequest
{
	
	public int attack;
	
	public int heal;
	
	public int cus_ap;

	public int statisticId;

	
}


public class BattleEndResponse
{
	
	public List<DropData> item;
	
	public List<DropData> firstitem;

	public List<DropData> bigstageitem;

	public int exp;
	
	public int coinTP;
	
}


public class BattleRecoverAPRequest
{
	
	public int difAP;
	
}


public class BattleRecoverResponse
{
	
	public bool success;
	
}


public class BattleEndErrorResponse
{
	
	public int code;
	
}


[System.Serializable]
public class BattleStatisticRequest
{
	public int statisticId;

	public int phase1Amount;
	
	public int maxAP;
	
	public bool win;
	
	public int totalRound;
	
	public int totalCombo;
	
	public int maxAtk;
	
	public int maxHeal;
	
	public List<int> combos;
	
	public List<int> useSeconds;
	
	public List<int> atks;
	
	
	~BattleStatisticRequest()
	{
		combos.Clear();
		combos = null;
		useSeconds.Clear();
		useSeconds = null;
		atks.Clear();
		atks = null;
	}
}


public class BattleStatisticResponse
{
	
	public bool bAd;
	
}


public class QueryGateAllRequest
{
	
}


public class QueryGateAllResponse
{
	
	public int SVN;
	
	public List<StagePacket> list;
	
}


public class QuerySingleStageResponse
{

	public StagePacket m_stage;
	
	public int SVN;
	
	public StageStyle open_type;
	
}

public class QueryStageCheckSumRequest
{

}


public class QueryStageCheckSumResponse
{

	public string checksum;

}

public class QuerySweepRequest
{

}


public class QuerySweepResponse
{

	public int sweep;

}


public class StageSweepRequest
{
	
	public int stageid;
	
	public int count;
	
	public bool bUseItem;
	
}


public class StageSweepResponse
{
	
	public bool Success;
	
	public List<DropData> item;
	
	public int exp;
	
	public int coinTP;

	public bool bAd;
}


public class QueryEnchantStoneAllRequest
{
	
}


public class QueryEnchantStoneAllResponse
{
	
	public int SVN;
	
	public List<EnchantStonePacket> list;
	
}


public class QuerySignRequest
{
	
}


public class QuerySignResponse
{
	
	public int continueSign;
	
	public int continueTake;
	
	public int monthSign;

	public int monthTake;

	public bool advanceTake;

	public bool oncardTake;

	public bool vipTake;

	public int kp;
}


public class SignTakeRequest
{
	
	public int type;
	
	public int index;
	
}


public class SignTakeResponse
{
	
	public bool success;
	
}


public class GetKPRequest
{
	public int index;
}


public class GetKPResponse
{
	public bool success;
}


public class QueryGardenAllRequest
{
	
}


public class QueryGardenInfoRequest
{
	
}


public class QueryGardenAllResponse
{
	
	public int SVN;
	
	public List<GardenPacket> list;
	
}


public class QueryGardenCheckSumRequest
{

}


public class QueryGardenCheckSumResponse
{

	public string checksum;

}


public class QueryGardenResponse
{
	
	public int SVN;
	
	public GardenPacket garden;
	
	public int remove_garden;
	
}


public class QueryGardenInfoResponse
{
	
	public int SVN;
	
	public int Level;

	public List<int> subLevel;

	public List<int> subExp;

	public List<int> useCount;

	public int feedback_flag;

	public int garden_refresh;
	
	public string gardenFeedback;

	public string orchardFeedback;
	
	public string archeologyFeedback;

}


public class GardenLevelUpRequest
{
	
	public int type;
	
}


public class GardenFeedBackRequest
{
	
	public int type;
	
}


public class GardenFeedBackResponse
{
	
	public int count;
	
}


public class GardenCropRequest
{
	
	public int template;
	
	public int type;

	public List<int> member;
	
}

public class GardenGainRequest
{
	public int template;
	
	public bool VIP;
}


public class QueryGainResponse
{
	
	public bool success;
	
}

public class GardenResetRequest
{
	public int type;
}

public class QueryNewbieRequest
{
	
}


public class QueryNewbieResponse
{
	
	public List<int> list;
	
}


public class SyncNewbieRequest
{
	
	public List<int> list;
	
}


public class SyncNewbieResponse
{
	
	public bool bSuccess;
	
}


public class NewbieCardRequest
{
	
	public int select;
	
}


public class NewbieCardResponse
{
	
	public bool success;
	
}


public class QueryMissionAllRequest
{
	
}


public class QueryMissionAllResponse
{
	
	public int SVN;
	
	public List<MissionPacket> list;
	
}


public class QuerySingleMissionResponse
{

	public MissionPacket m_mission;
	
	public int SVN;

}

public class QueryMissionCheckSumRequest
{

}


public class QueryMissionCheckSumResponse
{

	public string checksum;

}


public class MissionClearRequest
{
	
	public int m_id;
	
}


public class MissionClearResponse
{
	
	public List<int> clearmissions;
	
}


public class SyncMissionDateRequest
{
	
}


public class SyncMissionDateResponse
{
	
	public int year;
	
	public int month;
	
	public int day;
	
}

public class QueryMissionValueResponse
{
	public List<MissionPair> mission;
	
	public MissionType type;
	
	public int setValue;
	
	public int SVN;
}

public class QuerySingleWeaponRequest
{

	public int ID;

}


public class QuerySingleWeaponResponse
{

	public int SVN;

	public WeaponPacket weapon;

	public int remove_weapon;

}

public class QueryWeaponCheckSumRequest
{

}


public class QueryWeaponCheckSumResponse
{

	public string checksum;

}


public class QueryEnchantStoneCheckSumRequest
{

}


public class QueryEnchantStoneCheckSumResponse
{

	public string checksum;

}


public class QuerySingleEnchantStoneRequest
{
	
	public int ID;

}


public class QuerySingleEnchantStoneResponse
{
	
	public int SVN;
	
	public EnchantStonePacket enchant;
	
	public int remove_enchant;
	
}


public class QueryEnchantStoneTemplateResponse
{
	
	public int SVN;
	
	public List<EnchantStonePacket> enchant_list;
	
	public int remove_enchant;
	
}

public class MissionGetGiftRequest
{
	public int ID;
}


public class MissionGetGiftResponse
{
}



public class BillingOrderRequest
{
	public string productId;
	public string os;
}

public class BillingOrderResponse
{
	public int billingOrderID;
}

public class BillingExchangeRequest
{
	public string OSType;
	public string trxid;
	public string oid;
	public string pid;
	public int sid;
	public short billingCode;
    public string signatureData = "NULL";
    public string signature = "NULL";
    public string token = string.Empty;
    
#if UNITY_IPHONE
    public string itemId;
    public string receiptData;
#endif 
}


public class BillingExchangeResponse
{
	public int curCash;
	public short billingCode;
	public string msg;
}

public class CheckBillingOkRequest
{
	public int curCash;
}

public class CheckBilling2OkRequest
{
	public int curCash;
}

public class CheckBillingOkResponse
{
	public short billingCode;
}



public class QueryPlayGroundRequest
{
}


public class QueryPlayGroundResponse
{
	public List<PlayGroundScore> scores;
}

public class UpdatePlayGroundScoreRequest
{
	public PlayGroundType gameType;
	public int score;
}
public class LoadStrangerRequest
{
}


public class LoadStrangerResponse
{
	public List<FriendPacket> list;
}
public class DropTestRequest
{
	public int stageID;
	public int count;
}

public class DropTestResponse
{
	public List<DropData> item;
}

public class RebornRequest
{
	public bool rebornByItem;
}

public class RebornResponse
{
	public bool pass;
	public string errorMsg;
}

public class CreateAccountRequest
{
	public int account;
}
public class CreateAccountResponse
{
}

public class TestClearStageRequest
{
	public int stage_id;
	public int id;
}
public class TestClearStageResponse
{
}

public class SyncMarqueeRequest
{
	public int marqueeVersion;
}
public class SyncMarqueeResponse
{
	public int version;
	public List<MarqueePacket> dataList;
}

public class QueryGuildTotalRequest
{
}


public class QueryGuildResourceRequest
{
}
public class QueryGuildSelfRequest
{
}


public class QueryGuildMembersRequest
{
}


public class QueryGuildMembersSingleRequest
{
	public int target;
}


public class QueryGuildCheckSumRequest
{
}


public class QueryRecommendGuildRequest
{
}


public class SearchGuildRequest
{
	public bool byGuild;
	public int code;
}


public class ApplyGuildRequest
{
	public int guildid;
	public string password;
}


public class CancelApplyGuildRequest
{
	public int guildid;
}

public class LeaveGuildRequest 
{
	public string verify;
}


public class ReplaceGuildRequest
{
	public int chatVer;
}


public class CreateGuildRequest
{
	public string name;
	public ClanInviteType invite_type;
	public string password;
	public string info;
}


public class ChangeGuildSettingRequest
{
	public ClanSettingType type;
	public string value;
	public string value2;
	public int chatVer;
}


public class LevelupGuildBuildRequest
{
	public ClanLevelUpType type;
	public int chatVer;
}


public class VerifyGuildMemberRequest
{
	public int target;
	public bool bVerify;
	public int chatVer;
}


public class KickGuildMemberRequest
{
	public int target;
	public string verify;
	public int chatVer;
}


public class TransferGuildRequest
{
	public int target;
	public string verify;
	public ClanTransferType type;
	public int chatVer;
}


public class QueryGuildInfoResponse
{
	public ClanGuildPacket info;
	public ClanGuildResourcePacket resource;
}


public class QueryPublicGuildInfoResponse
{
	public List<ClanPublicGuildPacket> list;
}


public class QuerySelfMemberInfoResponse
{
	public ClanSelfMemberPacket info;
}


public class QueryMemberInfoResponse
{
	public List<ClanMemberPacket> list;
}


public class QueryApplyMemberInfoResponse
{
	public List<ClanMemberPacket> list;
}

public class QueryMemberInfoSingleResponse
{
	public ClanMemberPacket member;
	public int delete;
}


public class QueryApplyMemberInfoSingleResponse
{
	public ClanMemberPacket member;
	public int delete;
}


public class QueryGuildResourceResponse
{
	public ClanGuildResourcePacket resource;
}


public class QueryGuildCheckSumResponse
{
    public  string checksum1;
    public  string checksum2;
    public  string checksum3;
}

public class QueryTotalGuildResponse
{
	public bool hasGuild;
}



public class PostCommentRequest
{
	public int guildID;
	public int chatVer;
	public string guildComment;
}


public class PostCommentResponse
{
	public List<ChatPacket> m_comment;
}


public class QueryChatRequest
{
	public int guildID;
	public int chatVer;
}


public class QueryChatResponse
{
	public List<ChatPacket> m_comment;
}


public class DonateRequest
{
	public int id;
	public int chatVer;
}


public class DonateResponse
{
	public bool success;
}


public class ADReturnRequest
{
	public int type;
}


public class ADReturnResponse
{
	public int amount;
}
