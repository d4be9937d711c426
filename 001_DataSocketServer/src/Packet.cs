/*
 * Holds the data records and message classes exchanged with the game server: value-type packets
 * for cards, gallery titles, rooms, items, boxes, gardens, weapons, enchant stones, missions,
 * stages, clans and chat, followed by request and response classes that are mostly bare field
 * holders. Most packets order and compare on one key field, usually id or template, so sorted
 * lists and lookups treat two records with that key as the same record. Compressed packets are
 * unpacked by ParseFromCompress, which reads scalars by fixed position from a_c.c and arrays from
 * a_c.d. Several responses come in a full form and a Compress form that carry the same SVN with a
 * list of full or compressed packets.
 */
using UnityEngine;
using System;

#region Struct packet
/// <summary>
/// キャラ情報パケット
/// </summary>
public struct CardPacket : IComparable<CardPacket>, IEquatable<CardPacket> {
	public int id;
	public short template;
	public short rank;
	public int exp;
	public int flag;
	public int attribute;
	public short sklv;
	public int combinetimes;	//進化回数
	public short generation;	//世代(パッシブ強化の回数)
	public short con;
	public int[] stat;		//元のステータス
	public int[] lstat;		//成長した値
	public int[] eqs;
	public int[] glow;		//グロー
	public short pskill;

	public short plus;

	public int	CompareTo(CardPacket b) { return id.CompareTo(b.id); }
	public bool Equals(CardPacket other) { return id.Equals(other.id); }
	public override int GetHashCode() { return id.GetHashCode(); }

	/// <summary>
	/// Each lookup goes to a shared manager on every call and keeps no cache in the struct, so its
	/// result follows whatever the manager holds at that moment.
	/// </summary>
	public CharAttr	GetCharAttr(){ return RoleParamManager.Ins.GetById(id); }
	public PlayerTemplate GetPlayerTemplate(){ return DataManager.instance.GetStorage<PlayerTemplateStorage>().GetAt(template); }
	/// <summary>
	/// Looks up the passive index entry for pskill, then picks the template at this card's
	/// generation, so the same pskill yields a different template after each generation increase; a
	/// missing index gives null rather than an exception.
	/// </summary>
	public PassiveSkillTemplate GetPSkillTemplate()
	{
		var index = DataManager.instance.GetStorage<PassiveIndexTemplateStorage>().GetAt(pskill);
		if(index == null) return null;
		return index.GetAt(generation);
	}

	/// <summary>
	/// Same lookup as the overload above but with a caller-chosen generation, for example to read
	/// the template one generation ahead.
	/// </summary>
	public PassiveSkillTemplate GetPSkillTemplate(int a_generation)
	{
		var index = DataManager.instance.GetStorage<PassiveIndexTemplateStorage>().GetAt(pskill);
		if(index == null) return null;
		return index.GetAt(a_generation);
	}

	/// <summary>
	/// The position in a_c.c, not the field declaration order, is the contract: pskill is read from
	/// slot 10 and plus from slot 11 even though pskill is declared after the arrays. Slots 0 to 11
	/// must all be present. The short casts run unchecked by default and keep only the low 16 bits,
	/// so a slot value of 70000 would arrive as 4464.
	/// </summary>
	public void ParseFromCompress(CompressCardPacket a_c)
	{
		id = a_c.c[0];
		template = (short)a_c.c[1];
		rank = (short)a_c.c[2];
		exp = a_c.c[3];
		flag = a_c.c[4];
		attribute = a_c.c[5];
		sklv = (short)a_c.c[6];
		combinetimes = a_c.c[7];
		generation = (short)a_c.c[8];
		con = (short)a_c.c[9];
		pskill = (short)a_c.c[10];
		plus = (short)a_c.c[11];

		// The four lists in a_c.d are taken in the order base stats, grown stats, eqs, glow, so
		// a_c.d needs at least four entries.
		stat = a_c.d[0].ToArray();
		lstat = a_c.d[1].ToArray();
		eqs = a_c.d[2].ToArray();
		glow = a_c.d[3].ToArray();
	}
}

/// <summary>
/// タイトルパケット
/// </summary>
public struct GalleryPacket : IComparable<GalleryPacket>, IEquatable<GalleryPacket> {
	public int	template;
	public int	type;
	public int	value;
	public int	maxrank;
	public int	take;

	/// <summary>
	/// Packs the key pair into one int: template 37 with type 2 gives 372. The last digit is the
	/// type only while type stays within 0 to 9.
	/// </summary>
	public int	ID() { return template * 10 + type; }
	/// <summary>
	/// Sorts by template first and only falls back to type for the same template, so (5, 9) comes
	/// before (6, 0).
	/// </summary>
	public int	CompareTo(GalleryPacket b) { 
		//都合上同モンスターかつ違うフラグのタイトルは無いので大丈夫
		if (template == b.template)
			return type.CompareTo(b.type);

		return template.CompareTo(b.template);
	}
	/// <summary>
	/// Two titles are equal only when template and type both match; differing templates always give
	/// false from the final line.
	/// </summary>
	public bool Equals(GalleryPacket other) { 
		//都合上同モンスターかつ違うフラグのタイトルは無いので大丈夫
		if (template == other.template)
			return type.Equals(other.type);

		return template.Equals(other.template);
	}

	/// <summary>
	/// Reads the five scalars from a_c.c slots 0 to 4; this packet has no array part.
	/// </summary>
	public void ParseFromCompress(CompressGalleryPacket a_c)
	{
		template = a_c.c[0];
		type = a_c.c[1];
		value = a_c.c[2];
		maxrank = a_c.c[3];
		take = a_c.c[4];
	}
}

/// <summary>
/// ルームパケット
/// </summary>
public struct RoomPacket : IComparable<RoomPacket>, IEquatable<RoomPacket> {
	public int id;
	public int card;
	public string expireDate;	// 時間指定の場合だけ入る
	public int LItem;
	public int RItem;
	public System.Collections.Generic.List<int> MItem;
	public int left;
	public int right;

	public int CompareTo(RoomPacket b) { return id.CompareTo(b.id); }
	public bool Equals(RoomPacket other) { return id.Equals(other.id); }
}

/// <summary>
/// アイテムパケット
/// </summary>
public struct ItemPacket : IComparable<ItemPacket>, IEquatable<ItemPacket> {
	public int template;
	public int count;

	public int CompareTo(ItemPacket b) { return template.CompareTo(b.template); }
	public bool Equals(ItemPacket other) { return template.Equals(other.template); }
}

/// <summary>
/// 配られた箱パケット
/// </summary>
public struct RandomItemPacket : IComparable<RandomItemPacket>, IEquatable<RandomItemPacket> {
	public int id;
	public RandomItemType type;		//包みの種類
	public int count;
	public int value;

	public int CompareTo(RandomItemPacket b) { return id.CompareTo(b.id); }
	public bool Equals(RandomItemPacket other) { return id.Equals(other.id); }
}

/// <summary>
/// 農場パケット
/// </summary>
public struct GardenPacket : IComparable<GardenPacket>, IEquatable<GardenPacket> {
	public int template;
	public System.Collections.Generic.List<int> member;
	public string startDate;

	public int CompareTo(GardenPacket b) { return template.CompareTo(b.template); }
	public bool Equals(GardenPacket other) { return template.Equals(other.template); }
}

/// <summary>
/// 武器パケット
/// </summary>
public struct WeaponPacket : IComparable<WeaponPacket>, IEquatable<WeaponPacket> {
	public int m_id;
	public int m_template;
	public int m_sharktime;		// 強化回数
	public int m_evolvetime;	// 蒸着回数
	public int[] slot_id;		// 装備中エンチャントパケットid
	public int[] slot_usetime;	// エンチャントスロット使用回数
	public int m_usecard;		// 装備してるカードのid 0なら装備してない

	public int CompareTo(WeaponPacket b) { return m_id.CompareTo(b.m_id); }
	public bool Equals(WeaponPacket other) { return m_id.Equals(other.m_id); }
	public override int GetHashCode() { return m_id.GetHashCode(); }
	/// <summary>
	/// Slot order in a_c.c is id, template, strengthen count, evolve count, then the equipped card
	/// id in slot 4; the two arrays come from a_c.d slots 0 and 1.
	/// </summary>
	public void ParseFromCompress(CompressWeaponPacket a_c)
	{
		m_id = a_c.c[0];
		m_template = a_c.c[1];
		m_sharktime = a_c.c[2];
		m_evolvetime = a_c.c[3];
		m_usecard = a_c.c[4];

		// The two slot arrays are filled from separate lists, so nothing here checks that they
		// have the same length.
		slot_id		= a_c.d[0].ToArray();
		slot_usetime	= a_c.d[1].ToArray();
	}
}

/// <summary>
/// エンチャントパケット
/// </summary>
public struct EnchantStonePacket : IComparable<EnchantStonePacket>, IEquatable<EnchantStonePacket> {
	public int m_id;
	public int m_template;
	public int m_weapon;
	public int m_value;
	public int m_count;

	public int CompareTo(EnchantStonePacket b) { return m_id.CompareTo(b.m_id); }
	public bool Equals(EnchantStonePacket other) { return m_id.Equals(other.m_id); }
}

/// <summary>
/// ミッションパケット
/// </summary>
public class MissionPacket : IComparable<MissionPacket>, IEquatable<MissionPacket> {
	public int	 m_id;
	public int	 m_template;		//マスターID
	public MissionState m_missionState;
	public int	 m_recordValue;
	public int CompareTo(MissionPacket b) { return m_id.CompareTo(b.m_id); }
	public bool Equals(MissionPacket other) { return m_id.Equals(other.m_id); }
}

/// <summary>
/// ステージパケット
/// </summary>
public class StagePacket : IComparable<StagePacket>, IEquatable<StagePacket> {
	public int	 m_template;		//マスターID
	public int	 m_time;
	public StageStyle m_stageStyle;
	public bool	 m_success;

	public int CompareTo(StagePacket b) { return m_template.CompareTo(b.m_template); }
	public bool Equals(StagePacket other) { return m_template.Equals(other.m_template); }
}

/// <summary>
/// マーキーパケット
/// </summary>
public class MarqueePacket {
	/// <summary>
	/// メッセージ
	/// </summary>
	public string message;
	/// <summary>
	/// リンク（ハイパーリンク対応）
	/// </summary>
	public string hyperLink;
}

/// <summary>
/// 部族メンバーパケット
/// </summary>
public struct ClanMemberPacket : IComparable<ClanMemberPacket>, IEquatable<ClanMemberPacket> {
	public int id;				//ユーザーID
	public string name;			//ユーザー名
	public int rank;			//ランク
	public int template;		//司令官のテンプレ
	public int sklv;
	public string syncDate;		//最後にログインした日

	public int dedication_week;	//部族に対する週間貢献度
	public int dedication_total;	//部族に対する累計貢献度

	public int	CompareTo(ClanMemberPacket b) { return id.CompareTo(b.id); }
	public bool Equals(ClanMemberPacket other) { return id.Equals(other.id); }

	/// <summary>
	/// 最終ログイン日時
	/// </summary>
	public DateTime LastLoginDate
	{
		get
		{
			DateTime retDate;
			DateTime.TryParse( syncDate, out retDate);

			return retDate;
		}
	}
	/// <summary>
	/// 最終ログイン時間の表記
	/// </summary>
	public string GetLastLoginText()
	{
		DateTime date;
		DateTime.TryParse( syncDate, out date );

		TimeSpan result = TempDataManager.Ins.Now - date;
		
		if(result.TotalDays >= 1)		return string.Format(StringTableManager.Instance.GetString(TextCategory.MainUI, "TIME_FORMAT_DAY_BEFORE"), result.Days);
		else if(result.TotalHours >= 1)		return string.Format(StringTableManager.Instance.GetString(TextCategory.MainUI, "TIME_FORMAT_HOUR_BEFORE"), result.Hours);
		else					return string.Format(StringTableManager.Instance.GetString(TextCategory.MainUI, "TIME_FORMAT_MINUTE_BEFORE"), result.Minutes); 
	}
}

/// <summary>
/// 部族パケット
/// </summary>
public struct ClanGuildPacket : IComparable<ClanGuildPacket>, IEquatable<ClanGuildPacket> {
	public int	id;
	public string	name;			//部族名
	public int	count;			//メンバー数
	public string	info_out;		//部族情報 外部
	public string	info_in;		//部族情報 内部
	public int	level;			//部族レベル
	public int	code;			//部族招待コード
	public ClanInviteType invite_type;		//加入方式 フリー/承認/非公開
	public string	password;
	public string	createDate;		//部族結成時間
	public string	creater;		//最初に作った人の名前

	public int	leader;			//リーダーID
	public System.Collections.Generic.List<int>	sub_leaders;		//隊長ID

	public ClanMemberPermission permission;	//パーミッション 所属メンバーしか見れない

	
	public int	CompareTo(ClanGuildPacket b) { return id.CompareTo(b.id); }
	public bool Equals(ClanGuildPacket other) { return id.Equals(other.id); }

}

/// <summary>
/// 部族リストパケット
/// </summary>
public struct ClanPublicGuildPacket : IComparable<ClanPublicGuildPacket>, IEquatable<ClanPublicGuildPacket> {
	public int	id;
	public string	name;			//部族名
	public int	count;			//メンバー数
	public string	info;			//部族情報
	public int	level;			//部族レベル
	public int	code;			//部族招待コード
	public ClanInviteType invite_type;		//加入方式 フリー/承認/非公開
	public string	createDate;		//部族結成時間

	public string	leader_name;		//リーダー名
	public string	leader_sync;	//リーダーの最終ログイン
	public int		leader_icon;

	public int	CompareTo(ClanPublicGuildPacket b) { return id.CompareTo(b.id); }
	public bool Equals(ClanPublicGuildPacket other) { return id.Equals(other.id); }

	/// <summary>
	/// 結成日
	/// </summary>
	public DateTime CreateDate
	{
		get
		{
			DateTime retDate;
			DateTime.TryParse( createDate, out retDate);

			return retDate;
		}
	}

	/// <summary>
	/// リーダーのログイン時間の表記
	/// </summary>
	public string GetLastSyncText()
	{
		DateTime date;
		DateTime.TryParse( leader_sync, out date );

		TimeSpan result = TempDataManager.Ins.Now - date;
		
		if(result.TotalDays >= 1)		return string.Format(StringTableManager.Instance.GetString(TextCategory.MainUI, "TIME_FORMAT_DAY_BEFORE"), result.Days);
		else if(result.TotalHours >= 1)		return string.Format(StringTableManager.Instance.GetString(TextCategory.MainUI, "TIME_FORMAT_HOUR_BEFORE"), result.Hours);
		else					return string.Format(StringTableManager.Instance.GetString(TextCategory.MainUI, "TIME_FORMAT_MINUTE_BEFORE"), result.Minutes); 
	}
}

/// <summary>
/// チャットパケット
/// </summary>
public class ChatPacket : IComparable<ChatPacket>, IEquatable<ChatPacket> {
	public string	 m_comment;	//コメント
	public int	 m_ver;		//それが投稿された時のバージョン
	public DateTime	 m_date;	//投稿データ
	public string	 m_name;	//ユーザー名
	public ChatType	 m_chatType;	//公式かユーザーか

	public int CompareTo(ChatPacket b) { return m_date.CompareTo(b.m_date); }
	public bool Equals(ChatPacket other) { return m_date.Equals(other.m_date); }
	
}
#endregion

#region Response packet


/// <summary>
/// Holds two string lists side by side; nothing here ties their lengths or order together.
/// </summary>
public class MultiResponse
{
	public System.Collections.Generic.List<string> Protocols;
	public System.Collections.Generic.List<string> JSONStrs;
}


#region Common packet

/// <summary>
/// Error reply with a numeric code and a message text.
/// </summary>
public class ErrorResponse
{
	public int		code;
	public string		msg;
}
	
#endregion


public class TouchServerRequest
{
	public int ver;
	public int platform;
}
	
public class TouchServerResponse
{
	public bool Success;
	public bool Future;
}

public class RegisterRequest
{
	public string		account;
	public string		password;
	public string		deviceID;
	public string		nickname;
    public string regid;
}

public class SimpleRegisterRequest
{
	public string		token;
	public string		user_id;
	public string 		nickname;
	public string		regid;
}

/// <summary>
/// Returns the account and password that the register call produced, together with the new invite
/// code.
/// </summary>
public class RegisterResponse
{
	public string		account;
	public string		password;
	public int		inviteCode;
}

public class SimpleIsNewRequest
{
	public string user_id;
}

/// <summary>
/// Tells the caller whether user_id has no account yet, plus the nickname when one exists.
/// </summary>
public class SimpleIsNewResponse
{
	public bool isNew;
    public string nickName;
}

public class LoginRequest
{
	public string		account;
	public string		password;
	public string		nickname;
	public string 		key1;
}

public class SimpleLoginRequest
{
	public string		user_id;
	public string		token;

	public string		nickname;
	public string		key1;
}


public class LoginResponse
{
	public string		nickname;
	public string		key2;
	public string		key3;

	public string		logintime;
	public int		inviteCode;
	public string		registerDate;
}

/// <summary>
/// Empty request classes like this one carry no fields, so an instance carries nothing beyond its
/// type.
/// </summary>
public class SyncAPRequest
{
}

/// <summary>
/// AP and PP each come with their own elapsed-seconds counter next to the server time string.
/// </summary>
public class SyncAPResponse
{
	public string		time;
	public int		ap;
	public int		passedSecond;
	public int 		pp;
	public int		pp_passedSecond;
}

public class ChangeNickNameRequest
{
	public string	newName;	//新しい名前
}
public class ChangeNickNameResponse
{
	public string	newName;	//新しい名前
}

public class ShopRequest
{
	public int		template;
	public int		count;
	public bool		bVip;			//secret以外の時
	public string		verify;			//secret以外の時
}

public class ShopResponse
{
	public bool		success;
}

public class ShopCountQueryRequest
{
}

/// <summary>
/// The purchase counts arrive as a list alongside the secret unit ids and two refresh timers.
/// </summary>
public class ShopCountQueryResponse
{
	public System.Collections.Generic.List<ShopCountPacket>	list;
	public System.Collections.Generic.List<int>			secretunit;
	public int seconds_passed;				//シークレットのリフレッシュ時間
	public int shop_refresh;
}

public class ShopResetSecretRequest
{
}

public class SyncVerRequest
{
	public int		selection;
}
/// <summary>
/// Returns one version number for each data category in a single reply; the single form below
/// returns one selected category with its version.
/// </summary>
public class SyncVerResponse
{
	public int		ParamVer;
	public int		CardVer;
	public int		FriendVer;

	public int		MailVer;
	public int		ItemVer;
	public int		PartyVer;
	public int		FavVer;

	public int		WeaponVer;
	public int		GateVer;
	public int		EnchantVer;
	public int		GardenVer;
	public int		MissionVer;
}

public class SyncVerSingleResponse
{
	public int		select;
	public int		ver;
}

public class ShopAPResponse
{
}

public class SyncParamRequest
{
}
/// <summary>
/// Snapshot of the player's currencies, points, storage sizes and charge limits in one reply.
/// </summary>
public class SyncParamResponse
{
	public int		SVN;
	public int		AP;
	public int		FP;
	public int		TP;
	public int		GP;
	public int		KP;
	public int 		PP;

	public int		GameCoin;
	public int		ShopCoin;
	public int		Exp;
	public int		Rank;
	public int		Soul;
	public int		Iron;

	public int 		RoomSize;
	public int 		BagSize;
	public int 		CardSize;
	public int 		WeaponSize;

	public int 		UseCard;
	public int 		VIP;

	public int 		stackCharge;
	public int 		limitStackCharge;
	public int 		MaxPayment;

	public string		OnCard;
}

public class FriendListRequest
{
}
public class FriendListResponse
{
	public System.Collections.Generic.List<FriendPacket>	list;
}
/// <summary>
/// Compressed twin of FriendListResponse, carrying CompressFriendPacket entries instead of full
/// packets.
/// </summary>
public class FriendListCompressResponse
{
	public System.Collections.Generic.List<CompressFriendPacket>	list;
}

public class FriendSearchRequest
{
	public int		intviteCode;
}
public class FriendSearchResponse
{
	public FriendPacket	target;
}

public class FriendStateRequest
{
	public FriendPacket	target;
}
public class FriendStateResponse
{
	public FriendPacket	target;
}

public class FriendRecommendRequest
{
}
public class FriendRecommendResponse
{
	public System.Collections.Generic.List<FriendPacket>	list;
}

public class FriendGiftRequest
{
	public System.Collections.Generic.List<int>		targetIDs;
}
public class FriendGiftResponse
{
	public int		count;
}

public class QueryFBRequest
{
}
public class QueryFBResponse
{
	public int		fb;
}

public class FBInviteRequest
{
	public int		count;
}
public class FBInviteResponse
{
	public int		count;
}

public class GiftListRequest
{
}
public class GiftListResponse
{
	public int		SVN;
	public System.Collections.Generic.List<GiftPacket>	list;
}

/// <summary>
/// Same SVN as the full gift list, with compressed entries that the caller has to unpack.
/// </summary>
public class GiftListCompressResponse
{
	public int		SVN;
	public System.Collections.Generic.List<CompressGiftPacket>	list;
}

public class GiftRequest
{
	public int ID;
}

public class GiftResponse
{
	public int		SVN;
	public GiftPacket	gift;
	public int		remove_gift;	//存在しない場合のみ使用
	public bool		remove_custom;	//存在しない場合のみ使用
}

public class GiftCheckSumRequest {}
public class GiftCheckSumResponse { public string checksum; }

/// <summary>
/// Takes two separate id lists, take and ctake, in one request.
/// </summary>
public class GiftTakeRequest
{
	public System.Collections.Generic.List<int>		take;
	public System.Collections.Generic.List<int>		ctake;
}

public class GiftTakeResponse
{
	public bool		success;
}

public class SimpleDrawRequest
{
	public int		drawGroup;
}
/// <summary>
/// Describes the drawn card through flat public fields; the private card field has no accessor
/// here.
/// </summary>
public class SimpleDrawResponse
{
	CardPacket		card;
	
	public int		id;
	public int		template;
	public int		level;
	public int		attribute;
	public int 		combinetimes;
	public int[] 		stat;
	public int[]		eqs;
	public int[]		pskill;
	public int[] 		pskillvalue;
}

public class DrawOneRequest
{
	public int		drawid;
	public int		chatVer;
}
public class DrawOneResponse
{
	public int		m_card;
}
public class DrawTenRequest
{
	public int		drawid;
	public int		chatVer;
}
public class DrawTenResponse
{
	public System.Collections.Generic.List<int>		cardlist;
}

public class QueryDrawEventRequest
{
}
public class QueryDrawEventResponse
{
	public int		id;
}

public class QueryCardSingleRequest
{
	public int 		ID;
}
public class QueryCardAllRequest
{
}
public class QueryCardCheckSumRequest{}
/// <summary>
/// Full card list paired with SVN; the Compress variant below carries the same data as
/// CompressCardPacket entries for CardPacket.ParseFromCompress.
/// </summary>
public class QueryCardAllResponse
{
	public int					SVN;
	public System.Collections.Generic.List<CardPacket>	list;
}
public class QueryCardAllCompressResponse
{
	public int						SVN;
	public System.Collections.Generic.List<CompressCardPacket>	list;
}
/// <summary>
/// Single-card reply that carries either an updated card or, in remove_card, the id of a card to
/// drop, tagged with SVN.
/// </summary>
public class QueryCardResponse
{
	public int					SVN;
	public CardPacket		card;
	public int 					remove_card;
}

public class QueryCardCheckSumResponse
{
	public string  checksum;
}

public class ExpandCardSizeRequest
{
}
public class ExpandCardSizeResponse
{	
	public bool		success;
}

public class CardAddexpRequest
{
	public int		ID;
	public int		Amount;
	public int		levelUp;
}
public class CardAddexpResponse
{
	public int		ID;
	public int		exp;
	public int		SVN;
}

public class CardRankUpRequest
{
	public int		ID;
}
public class CardRankUpResponse
{
	public bool		success;
}

public class CardSkillUpRequest
{
	public int 		ID;
}
public class CardSkillUpResponse
{
	public bool		success;
}

/// <summary>
/// Sends the target card, the ids listed in sac and a verify string together.
/// </summary>
public class CardPSkillUpRequest
{
	public int		ID;
	public System.Collections.Generic.List<int>		sac;
	public string		verify;
}

public class CardPSkillUpResponse
{
	public bool		success;
	public int		same;
}

public class CardGlowRequest
{
	public int		ID;
	public int		index;
	public int		select;
}


public class CardRefreshRequest
{
	public int		ID;
}

public class CardRefreshResponse
{
	public bool		success;
}

public class CardRefreshSelect
{
	public int		ID;
	public bool		Accept;
}

public class CardPlusRequest
{
	public int		ID;
	public int		Sac;
	public string		verify;
}

public class CardPlusResponse
{
}

public class SellCardRequest
{
	public System.Collections.Generic.List<int>		list;
	public string		verify;
}
public class SellCardResponse
{
	public int		Soul;
	public int		Game;
	public string		verify;
}

public class SimpleQueryCardResponse
{
	public CardPacket		card;
}

public class UserCardRequest
{
	public int		ID;
}
public class UserCardResponse
{
}

public class CardLockRequest
{
	public int 		ID;
	public bool		bLock;
}

public class AddFavRequest
{
	public int 		ID;
	/// <summary>
	/// Nested lists: each inner list is a separate group of ints sent with the target ID.
	/// </summary>
	public System.Collections.Generic.List< System.Collections.Generic.List<int> >	items;
}

public class AddFavResponse
{
	public int 		total;
}

public class QueryFavAllRequest
{
}
public class QueryFavAllResponse
{
	public int		SVN;
	public System.Collections.Generic.List<GalleryPacket>	list;
}
/// <summary>
/// Compressed twin of QueryFavAllResponse; each entry is unpacked with
/// GalleryPacket.ParseFromCompress.
/// </summary>
public class QueryFavAllCompressResponse
{
	public int		SVN;
	public System.Collections.Generic.List<CompressGalleryPacket>	list;
}

public class QueryFavCheckSumRequest{}
public class QueryFavRequest
{
	public int		template;
	public int		type;
}
public class QueryFavResponse
{
	public int		SVN;
	public GalleryPacket	fav;
}

public class QueryFavCheckSumResponse
{
	public string checksum;
}

public class TakeFavRequest
{
	public int		template;
	public int		type;
}
public class TakeFavResponse
{
	public int		value;
}

/// <summary>
/// The three item lists start empty rather than null, so callers can Add to them directly and a
/// request with no items still carries empty lists.
/// </summary>
public class CombineRequest
{
	public int		LeftID;
	public int		RightID;
	public int		index;
	public System.Collections.Generic.List<int>		LItems = new System.Collections.Generic.List<int>();
	public System.Collections.Generic.List<int>		RItems = new System.Collections.Generic.List<int>();
	public System.Collections.Generic.List<int>		MItems = new System.Collections.Generic.List<int>();
}

public class QueryRoomRequest
{
}

public class TakeRoomRequest
{
	public int		ID;
	public bool		bUse;
}

public class CombineResponse
{
}

public class QueryRoomReponse
{
	public System.Collections.Generic.List<RoomPacket>	list;
}

/// <summary>
/// Reports success, whether a mutation happened, and the resulting template.
/// </summary>
public class TakeRoomResponse
{
	public bool		success;
	public bool		bMutation;
	public int		template;
}

public class ExpandRoomSizeRequest
{
}
public class ExpandRoomSizeResponse
{	
	public bool		success;
}


public class QueryItemAllRequest
{
}
public class QueryItemAllResponse
{
	public int					SVN;	
	public System.Collections.Generic.List<ItemPacket>	list;
}

public class QueryItemSingleRequest
{
	public int		ID;
}
/// <summary>
/// Like the card reply, carries either an updated item or a remove_item id, tagged with SVN.
/// </summary>
public class QueryItemSingleResponse
{
	public int				SVN;	
	public ItemPacket		item;
	public int 				remove_item;
}

public class QueryItemCheckSumRequest{}
public class QueryItemCheckSumResponse
{
	public string  checksum;
}

public class QueryRandomItemAllRequest
{
}
public class QueryRandomItemAllResponse
{
	public int					SVN;
	public System.Collections.Generic.List<RandomItemPacket>	list;
}

public class QueryRandomItemSingleRequest
{
	public int		ID;
}
/// <summary>
/// Adds an empty flag next to the single box and the remove id.
/// </summary>
public class QueryRandomItemSingleResponse
{
	public int					SVN;
	public RandomItemPacket		item;
	public int 					remove_item;
	public bool					empty;
}

public class QueryRandomItemCheckSumRequest{}
public class QueryRandomItemCheckSumResponse
{
	public string  checksum;
}


public class ExpandBagSizeRequest
{
}
public class ExpandBagSizeResponse
{	
	public bool		success;
}

public class ItemUseRequest
{
	public int		ID;
	public int		count;
}
public class ItemUseResponse
{
	public bool		success;
	public int		extra;
}

/// <summary>
/// All three id lists start empty so any of them can be filled or left untouched.
/// </summary>
public class SellItemRequest
{
	public string		verify;
	public System.Collections.Generic.List<int>		list1 = new System.Collections.Generic.List<int>();
	public System.Collections.Generic.List<int>		list2 = new System.Collections.Generic.List<int>();
	public System.Collections.Generic.List<int>		list3 = new System.Collections.Generic.List<int>();
}

public class SellItemResponse
{
	public bool		success;
}

public class SimpleQeurySelfRequest
{
}
public class WeaponRegisterRequest{}
public class WeaponRegisterResponse { public int ver; }
/// <summary>
/// Sends two separate stone lists for the weapon given by weaponid.
/// </summary>
public class WeaponStrongRequest
{
	public int weaponid;
	public System.Collections.Generic.List<StrongStone> specialstone;
	public System.Collections.Generic.List<StrongStone> stone;
}
public class WeaponStrongResponse
{
	public bool maxShark;
}
public class WeaponEvolveRequest
{
	public int weaponid;
}
public class WeaponEvolveResponse 
{
	public int ver;
}

public class WeaponCutRequest
{
	public System.Collections.Generic.List<int> weaponidlist;
	public string verify;
}
public class WeaponCutResponse
{
	public int ironCount;
	public int stoneCount;
}


public class QueryWeaponAllRequest{}
public class QueryWeaponAllResponse 
{
	public int					SVN;
	public System.Collections.Generic.List<WeaponPacket>	list;
}
/// <summary>
/// Compressed weapon list; entries go through WeaponPacket.ParseFromCompress.
/// </summary>
public class QueryWeaponAllCompressResponse
{
	public int					SVN;
	public System.Collections.Generic.List<CompressWeaponPacket>	list;
}

public class CreateEnchantStoneRequest{}
public class CreateEnchantStoneResponse { public int enchantver; }
public class WeaponEnchantRequest
{
	public int weaponid;
	public int enchantid;
	public int slotid;
}
public class WeaponEnchantResponse{}


public class ExpandWeaponSizeRequest
{
}
public class ExpandWeaponSizeResponse
{	
	public bool		success;
	public int		ver;
}

/// <summary>
/// The sale list starts empty, so callers only Add the weapon ids.
/// </summary>
public class SellWeaponRequest
{
	public string		verify;
	public System.Collections.Generic.List<int>		list = new System.Collections.Generic.List<int>();
}
public class SellWeaponResponse
{
	public int		money;
}

public class WeaponExchangeRequest
{
	public int		cardid;
	public int		weaponid;
}
public class WeaponExchangeResponse
{
	public bool		success;
}

/// <summary>
/// Lighter resource snapshot than SyncParamResponse, adding Stone but no sizes or ranks.
/// </summary>
public class SimpleQeurySelfResponse
{
	public int		AP;
	public int		FP;
	public int		TP;	
	public int		GameCoin;
	public int		ShopCoin;	
	public int		Exp;
	public int		Soul;
	public int		Iron;
	public int		Stone;
}

public class QueryPartyRequest
{
}
public class QueryPartyResponse
{
	public int		SVN;
	public PartyPacket	party;
}

/// <summary>
/// Sends a whole PartyPacket; the reply returns only the new SVN.
/// </summary>
public class ModPartyRequest
{
	public PartyPacket	party;
}
public class ModPartyResponse
{
	public int		SVN;
}

public class SimpleQueryFarmRequest
{
}
public class SimpleQueryFarmReponse
{
	public System.Collections.Generic.List<FarmPacket>	list;
}

public class GCMRegisterRequest
{
}
/// <summary>
/// Reply holding a single device id string.
/// </summary>
public class GCMRegisterResponse
{
	public string devidceid;
}
 
#endregion
