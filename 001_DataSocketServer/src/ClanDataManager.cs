/*
 * Caches the player's guild info, guild resources, own membership state, member and applicant
 * lists, recommended guilds and guild chat, and saves the ClanData part to ClanData.dat. Request
 * methods post messages through UnityWebRequest.Instance. Server replies arrive as JSON at the
 * handlers that Start registers with WebResponseDispatcher, and each handler updates the cache and
 * then runs the matching EventDelegate list. A sync normally begins with QueryCheckSum, whose
 * reply is compared with MD5 hashes of the cached data so that only the parts that differ are
 * fetched again. IsSync becomes true once the guild, resource and self-member flags have all been
 * set by those replies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClanDataManager : ProtectDataManager<ClanData>
{
	#region var
	// ---------------------------------------------------------
	//讀表
	//會長稱謂(名稱,對應圖片
	public DesName[]		leaderName;
	public string[]			leaderSpriteName;
	//邀請方式
	public DesName[]		inviteName;
	//總共保留幾日的聊天內容
	public int				m_maxChatData;

	//是否已取得公會資料
	public bool				IsSync { get { return IsSyncGuild && IsSyncSelf && IsSyncResource; } }
	// ---------------------------------------------------------
	private bool IsSyncSelf;
	/// <summary>
	/// The three flags behind IsSync start false and are set true by the response handlers; the
	/// checksum reply can set them back to false when a cached part no longer matches the server's
	/// hash.
	/// </summary>
	private bool IsSyncGuild;
	private bool IsSyncResource;

	// ======================
	//一般成員列表
	private List<ClanMemberPacket> m_members				= new List<ClanMemberPacket>();
	//申請中成員列表
	private List<ClanMemberPacket> m_applyMembers			= new List<ClanMemberPacket>();
	//推薦公會列表
	private List<ClanPublicGuildPacket> m_publicGuilds		= new List<ClanPublicGuildPacket>();
	/// <summary>
	/// The handlers run these lists after a reply has updated the cache, but they pass no data, so
	/// listeners read it back through Data, GetMember, GetPublicGuild or GetChat.
	/// </summary>
	public List<EventDelegate> onQueryGuild					= new List<EventDelegate>();
	public List<EventDelegate> onQueryPublicGuild			= new List<EventDelegate>();
	public List<EventDelegate> onQuerySelfMember			= new List<EventDelegate>();
	public List<EventDelegate> onQueryMember				= new List<EventDelegate>();
	public List<EventDelegate> onQueryApplyMember			= new List<EventDelegate>();
	public List<EventDelegate> onQueryChat					= new List<EventDelegate>();
	// ======================
	private bool				memberChangeFlag			= false;
	/// <summary>
	/// When one chat reply yields more than this many distinct changed member IDs,
	/// QueryChatResponse also posts a full QueryAll request.
	/// </summary>
	private int					MaxSingleQueryTime			= 10;
	/// <summary>
	/// Holds the member IDs gathered from system chat messages during the current QueryChatResponse
	/// call; it is cleared at the start of each call so that an ID is queried at most once per
	/// reply.
	/// </summary>
	private List<int>			queryPlayerID				= new List<int>();
	// ======================

	private static ClanDataManager m_instance			= null;
	public static ClanDataManager Ins					{ get { return m_instance; } }
	#endregion

	#region base
	void Awake()
	{
		// Only the first instance becomes the singleton, sets the file name and loads saved data;
		// any later instance leaves m_instance pointing at the first.
		if( m_instance == null )
		{
			m_instance							= this;
			dataFileName						= "ClanData.dat";

			m_data								= new ClanData();
			Load();
		}
	}

	void Start()
	{
		// Each reply name is bound to the handler that parses it, and OnDestroy removes the same
		// twelve pairs, so a new reply type must be added in both places.
		WebResponseDispatcher.Register("QueryGuildInfoResponse", GetGuildResponse);
		WebResponseDispatcher.Register("QueryPublicGuildInfoResponse", GetPublicGuildResponse);
		WebResponseDispatcher.Register("QuerySelfMemberInfoResponse", GetSelfMemberResponse);
		WebResponseDispatcher.Register("QueryMemberInfoResponse", GetMemberResponse);
		WebResponseDispatcher.Register("QueryApplyMemberInfoResponse", GetApplyMemberResponse);
		WebResponseDispatcher.Register("QueryMemberInfoSingleResponse", GetMemberSingleResponse);
		WebResponseDispatcher.Register("QueryApplyMemberInfoSingleResponse", GetApplyMemberSingleResponse);
		WebResponseDispatcher.Register("QueryGuildResourceResponse", GetGuildResourceResponse);
		WebResponseDispatcher.Register("QueryGuildCheckSumResponse", GetGuildCheckSumResponse);
		WebResponseDispatcher.Register("QueryChatResponse", QueryChatResponse);
		WebResponseDispatcher.Register("PostCommentResponse", PostCommentResponse);
		WebResponseDispatcher.Register("QueryTotalGuildResponse", GetGuildTotalResponse);

		// Trims the loaded chat history once at startup; CleanChatData does nothing if
		// DataManager.Config is not yet available.
		CleanChatData();
	}

	void OnDestroy()
	{
		WebResponseDispatcher.UnRegister("QueryGuildInfoResponse", GetGuildResponse);
		WebResponseDispatcher.UnRegister("QueryPublicGuildInfoResponse", GetPublicGuildResponse);
		WebResponseDispatcher.UnRegister("QuerySelfMemberInfoResponse", GetSelfMemberResponse);
		WebResponseDispatcher.UnRegister("QueryMemberInfoResponse", GetMemberResponse);
		WebResponseDispatcher.UnRegister("QueryApplyMemberInfoResponse", GetApplyMemberResponse);
		WebResponseDispatcher.UnRegister("QueryMemberInfoSingleResponse", GetMemberSingleResponse);
		WebResponseDispatcher.UnRegister("QueryApplyMemberInfoSingleResponse", GetApplyMemberSingleResponse);
		WebResponseDispatcher.UnRegister("QueryGuildResourceResponse", GetGuildResourceResponse);
		WebResponseDispatcher.UnRegister("QueryGuildCheckSumResponse", GetGuildCheckSumResponse);
		WebResponseDispatcher.UnRegister("QueryChatResponse", QueryChatResponse);
		WebResponseDispatcher.UnRegister("PostCommentResponse", PostCommentResponse);
		WebResponseDispatcher.UnRegister("QueryTotalGuildResponse", GetGuildTotalResponse);
		// ------------------------------------------------
		onQueryGuild.Clear();
		onQueryGuild					= null;
		// ------------------------------------------------
		onQueryPublicGuild.Clear();
		onQueryPublicGuild				= null;
		// ------------------------------------------------
		onQuerySelfMember.Clear();
		onQuerySelfMember				= null;
		// ------------------------------------------------
		onQueryMember.Clear();
		onQueryMember					= null;
		// ------------------------------------------------
		onQueryApplyMember.Clear();
		onQueryApplyMember				= null;
		// ------------------------------------------------
		m_members.Clear();
		m_members						= null;
		// ------------------------------------------------
		m_applyMembers.Clear();
		m_applyMembers					= null;
		// ------------------------------------------------
		m_publicGuilds.Clear();
		m_publicGuilds					= null;
		// -------------------------------------------------
		leaderName						= null;
		leaderSpriteName				= null;
		inviteName						= null;
	}
	/// <summary>
	/// Copies each field of the given ClanData into the existing m_data object rather than
	/// replacing it, so the object returned by Data stays the same. List fields such as
	/// sub_leaders, sub, guild_apply and m_chat end up shared by reference with the source.
	/// </summary>
	public override void AssignData(ClanData data)
	{
		m_data.id							= data.id;
		m_data.name							= data.name;
		m_data.count						= data.count;
		m_data.code							= data.code;
		m_data.info_out						= data.info_out;
		m_data.info_in						= data.info_in;
		m_data.level						= data.level;
		m_data.invite_type					= data.invite_type;
		m_data.password						= data.password;
		m_data.createDate					= data.createDate;
		m_data.createDateString				= data.createDateString;
		m_data.creater						= data.creater;
		m_data.leader						= data.leader;
		m_data.sub_leaders					= data.sub_leaders;
		m_data.permission					= data.permission;
                
		m_data.money						= data.money;
		m_data.sub							= data.sub;
                
		m_data.guild						= data.guild;
		m_data.guild_temp					= data.guild_temp;
		m_data.guild_temp_name				= data.guild_temp_name;
		m_data.guild_apply					= data.guild_apply;
		m_data.dedication_week				= data.dedication_week;
		m_data.dedication_total				= data.dedication_total;
		m_data.useCount						= data.useCount;
		m_data.leave_date					= data.leave_date;
		m_data.leave_date_string			= data.leave_date_string;
		m_data.status						= data.status;
		m_data.m_chat						= data.m_chat;
		m_data.maxChatVer					= data.maxChatVer;
	}

	public ClanData Data					{ get { return m_data; } }
	/// <summary>
	/// Returns the live list, not a copy. The full-list handlers clear the old object and swap in a
	/// new one, so fetch the list again after onQueryMember or onQueryApplyMember instead of
	/// keeping a reference.
	/// </summary>
	public List<ClanMemberPacket> GetMember(bool a_bApply)
	{
		if(a_bApply)
			return m_applyMembers;
		else
			return m_members;
	}
	public List<ClanPublicGuildPacket> GetPublicGuild()
	{
		return m_publicGuilds;
	}
	public int MaxChatVer					{ get { return m_data.maxChatVer; } }

	/// <summary>
	/// ChatType.All returns the cached list itself, so changes to it affect the saved history; any
	/// other type returns a new filtered list.
	/// </summary>
	public List<ChatPacket> GetChat(ChatType chatType)
	{
		if(chatType == ChatType.All)
		{
			return m_data.m_chat;
		}
		else
		{
			return m_data.m_chat.FindAll(x => x.m_chatType == chatType);
		}
			
	}
	#endregion
	// -------------------------------------------------
	#region Response
	public void	GetGuildCheckSumResponse(string jsonText)
	{
		// An empty reply is ignored: no flag changes and no callback runs.
		if(jsonText.Length > 0)
		{
			QueryGuildCheckSumResponse response				= JsonConverter.ToObject<QueryGuildCheckSumResponse>(jsonText);
			// -------------------------------------
			QueryGuildInfoResponse response1				= new QueryGuildInfoResponse();
			QuerySelfMemberInfoResponse response2			= new QuerySelfMemberInfoResponse();
			response1.info.code								= m_data.code;
			response1.info.count							= m_data.count;
			response1.info.createDate						= m_data.createDateString;
			response1.info.creater							= Utility.GetHexString(m_data.creater);
			response1.info.id								= m_data.id;
			response1.info.info_in							= Utility.GetHexString(m_data.info_in);
			response1.info.info_out							= Utility.GetHexString(m_data.info_out);
			response1.info.invite_type						= m_data.invite_type;
			response1.info.leader							= m_data.leader;
			response1.info.level							= m_data.level;
			response1.info.name								= Utility.GetHexString(m_data.name);
			response1.info.password							= m_data.password;
			response1.info.permission						= m_data.permission;
			response1.info.sub_leaders						= m_data.sub_leaders;

			response1.resource.money						= m_data.money;
			response1.resource.sub							= m_data.sub;

			response2.info.guild							= m_data.guild;
			response2.info.guild_temp						= m_data.guild_temp;
			response2.info.guild_temp_name					= Utility.GetHexString(m_data.guild_temp_name);
			response2.info.guild_apply						= m_data.guild_apply;
			response2.info.leave_date						= m_data.leave_date_string;
			response2.info.status							= m_data.status;
			response2.info.useCount							= m_data.useCount;
			response2.info.dedication_total					= m_data.dedication_total;
			response2.info.dedication_week					= m_data.dedication_week;

			// Before MD5 hashing, the serializer's compact JSON is respaced to put a space after
			// every colon and comma. For the guild info only, a doubled backslash before u is
			// collapsed. Any difference in field order or formatting makes the hashes differ and
			// causes that part to be requested again.
			string info										= JsonConverter.ToJson(response1.info);
			info											= info.Replace("\":", "\": ");
			info											= info.Replace(",", ", ");
			info											= info.Replace("\\\\u", "\\u");
			IsSyncGuild										= response.checksum1 == MD5Utility.CalculateHash(info);

			info											= JsonConverter.ToJson(response1.resource);
			info											= info.Replace("\":", "\": ");
			info											= info.Replace(",", ", ");
			IsSyncResource									= response.checksum2 == MD5Utility.CalculateHash(info);

			info											= JsonConverter.ToJson(response2.info);
			info											= info.Replace("\":", "\": ");
			info											= info.Replace(",", ", ");
			IsSyncSelf										= response.checksum3 == MD5Utility.CalculateHash(info);
			// -------------------------------------
			if(response.checksum1 == "noGuild" && response.checksum2 == "noGuild")
			{
				// When both the guild and resource checksums hold "noGuild", the player is treated
				// as having no guild: both flags are forced true and the cached guild is wiped.
				IsSyncGuild									= true;
				IsSyncResource								= true;
				CleanCurrentClan();
			}
			// -------------------------------------
			if(IsSyncGuild == false)
			{
				// A guild info mismatch reloads everything with one QueryAll; otherwise only the
				// resource and self parts that differ are requested below.
				QueryAll();
			}
			else
			{
				if(IsSyncResource == false)
				{
					QueryGuildResourceRequest request1		= new QueryGuildResourceRequest();
					UnityWebRequest.Instance.Post(request1);
				}
				if(IsSyncSelf == false)
				{
					QueryGuildSelfRequest request1			= new QueryGuildSelfRequest();
					UnityWebRequest.Instance.Post(request1);
				}
				// --------
				if(m_data.id < 0 || (IsSyncSelf == true && HasGuild() == false))
				{
					// A cache with no guild id, or a confirmed self record showing no guild,
					// clears the cache and asks for recommended guilds; otherwise the member list
					// is refreshed. Example: an id of -1 takes this path even while IsSyncSelf is
					// false.
					CleanCurrentClan();
					AskRecommandGuilds();
				}
				else
				{
					QueryGuildMembersRequest request1		= new QueryGuildMembersRequest();
					UnityWebRequest.Instance.Post(request1);
				}
			}
			// -------------------------------------------
			if(IsSyncGuild == true && IsSyncResource == true && onQueryGuild != null)
			{
				// Callbacks run here only for parts already in sync; parts still being fetched run
				// them later from their own handlers.
				EventDelegate.Execute(onQueryGuild);
			}
			if(IsSyncSelf == true && onQuerySelfMember != null)
			{
				EventDelegate.Execute(onQuerySelfMember);
			}
		}
	}
	public void GetGuildTotalResponse(string jsonText)
	{
		// All three flags are set before parsing, so IsSync becomes true even for an empty reply.
		IsSyncGuild								= true;
		IsSyncResource							= true;
		IsSyncSelf								= true;
		if(jsonText.Length>0)
		{
			QueryTotalGuildResponse response	= JsonConverter.ToObject<QueryTotalGuildResponse>(jsonText);
			// Only the no-guild case is handled; when hasGuild is true, nothing else in the reply
			// is read.
			if (!response.hasGuild) 
			{
				CleanCurrentClan ();
				if (onQueryGuild != null)
				{
					EventDelegate.Execute (onQueryGuild);
				}
				AskRecommandGuilds ();
			}
		}
	}
	public void GetGuildResponse(string jsonText)
	{
		// Even an empty reply marks guild and resource as synced and runs onQueryGuild, so
		// listeners may see unchanged data.
		if(jsonText.Length>0)
		{
			QueryGuildInfoResponse response			= JsonConverter.ToObject<QueryGuildInfoResponse>(jsonText);

			m_data.id								= response.info.id;
			m_data.name								= response.info.name;
			m_data.count							= response.info.count;
			m_data.info_out							= response.info.info_out;
			m_data.info_in							= response.info.info_in;
			m_data.level							= response.info.level;
			m_data.code								= response.info.code;
			m_data.invite_type						= response.info.invite_type;
			// An empty password stays empty; any other value is decrypted with SecretEncrypt, and
			// trailing spaces, carriage returns and newlines are trimmed.
			m_data.password							= response.info.password == string.Empty ? response.info.password : SecretEncrypt.Decrypt(response.info.password).TrimEnd(new char[]{' ', '\r', '\n'});
			// If the date text does not parse, TryParse sets createDate to DateTime.MinValue,
			// while createDateString keeps the raw text that the checksum uses.
			DateTime.TryParse(response.info.createDate, out m_data.createDate);
			m_data.createDateString					= response.info.createDate;
			m_data.creater							= response.info.creater;
			m_data.leader							= response.info.leader;
			m_data.sub_leaders						= response.info.sub_leaders;
            
			m_data.money							= response.resource.money;
			m_data.sub								= response.resource.sub;
            
			m_data.permission						= response.info.permission;
			// Save runs only when a reply was parsed; the flags and callback below run in either
			// case.
			Save();
		}
		IsSyncGuild									= true;
		IsSyncResource								= true;
		if(onQueryGuild != null)
		{
			EventDelegate.Execute(onQueryGuild);
		}
	}
	public void GetGuildResourceResponse(string jsonText)
	{
		if(jsonText.Length>0)
		{
			QueryGuildResourceResponse response		= JsonConverter.ToObject<QueryGuildResourceResponse>(jsonText);

			m_data.money							= response.resource.money;
			m_data.sub								= response.resource.sub;
			Save();
		}
		// Resources share onQueryGuild with guild info, so listeners on that list see both kinds
		// of update.
		IsSyncResource								= true;
		if(onQueryGuild != null)
		{
			EventDelegate.Execute(onQueryGuild);
		}
	}
	public void GetPublicGuildResponse(string jsonText)
	{
		if(jsonText.Length>0)
		{
			// The old list object is emptied and then replaced by the parsed list, which becomes
			// the new cache.
			m_publicGuilds.Clear();

			QueryPublicGuildInfoResponse response	= JsonConverter.ToObject<QueryPublicGuildInfoResponse>(jsonText);

			m_publicGuilds							= response.list;
		}

		if(onQueryPublicGuild != null)
		{
			EventDelegate.Execute(onQueryPublicGuild);
		}
	}
	public void GetSelfMemberResponse(string jsonText)
	{
		if(jsonText.Length>0)
		{
			QuerySelfMemberInfoResponse response	= JsonConverter.ToObject<QuerySelfMemberInfoResponse>(jsonText);

			m_data.guild							= response.info.guild;
			m_data.guild_temp						= response.info.guild_temp;
			m_data.guild_temp_name					= response.info.guild_temp_name;
			m_data.guild_apply						= response.info.guild_apply;
			m_data.dedication_week					= response.info.dedication_week;
			m_data.dedication_total					= response.info.dedication_total;
			m_data.useCount							= response.info.useCount;
			// leave_date falls back to DateTime.MinValue when the text does not parse;
			// leave_date_string keeps the raw text for the checksum.
			DateTime.TryParse(response.info.leave_date, out m_data.leave_date);
			m_data.leave_date_string				= response.info.leave_date;
			m_data.status							= response.info.status;
			Save();
		}

		IsSyncSelf									= true;
		// A guild value of 0 or less means there is no guild, so guild info and resources are also
		// marked synced because nothing remains to fetch for them.
		if(m_data.guild <= 0)
		{
			IsSyncGuild								= true;
			IsSyncResource							= true;
		}
		if(onQuerySelfMember != null)
		{
			EventDelegate.Execute(onQuerySelfMember);
		}
	}
	public void GetMemberResponse(string jsonText)
	{
		if(jsonText.Length>0)
		{
			m_members.Clear();
			QueryMemberInfoResponse response		= JsonConverter.ToObject<QueryMemberInfoResponse>(jsonText);

			m_members								= response.list;
		}
		if(onQueryMember != null)
		{
			EventDelegate.Execute(onQueryMember);
		}
	}
	public void GetMemberSingleResponse(string jsonText)
	{
		if(jsonText.Length>0)
		{
			QueryMemberInfoSingleResponse response	= JsonConverter.ToObject<QueryMemberInfoSingleResponse>(jsonText);

			// A positive delete value removes that member id. Otherwise the packet is upserted:
			// any entry with its id is removed and the packet is appended, so the id never appears
			// twice and the updated entry moves to the end.
			if(response.delete > 0)
			{
				m_members.RemoveAll(content => content.id == response.delete);
			}
			else
			{
				m_members.RemoveAll(content => content.id == response.member.id);
				m_members.Add(response.member);
			}
		}
		if(onQueryMember != null)
		{
			EventDelegate.Execute(onQueryMember);
		}
	}
	public void GetApplyMemberResponse(string jsonText)
	{
		if(jsonText.Length>0)
		{
			m_applyMembers.Clear();
			QueryApplyMemberInfoResponse response	= JsonConverter.ToObject<QueryApplyMemberInfoResponse>(jsonText);

			m_applyMembers							= response.list;
		}
		if(onQueryApplyMember != null)
		{
			EventDelegate.Execute(onQueryApplyMember);
		}
	}
	public void GetApplyMemberSingleResponse(string jsonText)
	{
		if(jsonText.Length>0)
		{
			QueryApplyMemberInfoSingleResponse response	= JsonConverter.ToObject<QueryApplyMemberInfoSingleResponse>(jsonText);

			// Uses the same delete-or-upsert rule as GetMemberSingleResponse, applied to the
			// applicant list.
			if(response.delete > 0)
			{
				m_applyMembers.RemoveAll(content => content.id == response.delete);
			}
			else
			{
				m_applyMembers.RemoveAll(content => content.id == response.member.id);
				m_applyMembers.Add(response.member);
			}
		}
		if(onQueryApplyMember != null)
		{
			EventDelegate.Execute(onQueryApplyMember);
		}
	}
	public void QueryChatResponse(string jsonText)
	{
		// The flag and ID list are reset on every reply, so IDs from an earlier reply are never
		// queried again.
		memberChangeFlag								= false;
		queryPlayerID.Clear();
		QueryChatResponse response						= JsonConverter.ToObject<QueryChatResponse>(jsonText);
		// An empty comment list returns early, leaving maxChatVer unchanged and not running
		// onQueryChat.
		if(response.m_comment.Count <= 0)
			return;

		foreach(ChatPacket chat in response.m_comment)
		{
			m_data.m_chat.Add(chat);
			// -----
			if(chat.m_chatType == ChatType.SYSTEM)
			{
				//檢查成員
				int memberID								= CheckMemberMessage(chat);
				// CheckMemberMessage returns -1 for system messages that are not member changes,
				// and an ID already collected in this reply is skipped.
				if(memberID != -1 && queryPlayerID.Exists(x=>x==memberID) == false)
				{
					queryPlayerID.Add(memberID);
					memberChangeFlag						= true;
				}
			}
		}

		// After sorting, the last entry's m_ver becomes maxChatVer, which later requests send as
		// chatVer. CleanChatData runs after that, so trimming old chats does not lower the stored
		// version.
		m_data.m_chat.Sort();
		m_data.maxChatVer								= m_data.m_chat[m_data.m_chat.Count-1].m_ver;
		CleanChatData();

		Save();
        
		if(memberChangeFlag == true)
		{
			// Example: with MaxSingleQueryTime at 10, eleven distinct IDs post QueryAll. In every
			// case the loop below also posts one single-member query per ID.
			if(queryPlayerID.Count > MaxSingleQueryTime)
			{
				QueryAll();
			}
			foreach(int val in queryPlayerID)
			{
				QueryMemberSingle(val);
			}
		}

		if(onQueryChat != null)
		{
			EventDelegate.Execute(onQueryChat);
		}
	}
	public void PostCommentResponse(string jsonText)
	{
		// Posted comments are merged, sorted, trimmed and saved the same way as queried chat, but
		// system messages here are not scanned for member changes.
		PostCommentResponse response					= JsonConverter.ToObject<PostCommentResponse>(jsonText);
		foreach(ChatPacket chat in response.m_comment)
		{
			m_data.m_chat.Add(chat);
		}

		m_data.m_chat.Sort();
		m_data.maxChatVer								= m_data.m_chat[m_data.m_chat.Count-1].m_ver;
		CleanChatData();
		Save();
		if(onQueryChat != null)
		{
			EventDelegate.Execute(onQueryChat);
		}
	}
	#endregion
	// -------------------------------------------------
	#region Request
	public void QueryCheckSum()
	{
		// Starts a sync cycle; the reply registered as QueryGuildCheckSumResponse decides what
		// else to request.
		QueryGuildCheckSumRequest request		= new QueryGuildCheckSumRequest();
		UnityWebRequest.Instance.Post(request);
	}
	public void QueryAll()
	{
		// The reply registered as QueryTotalGuildResponse marks all three sync flags true.
		QueryGuildTotalRequest request			= new QueryGuildTotalRequest();
		UnityWebRequest.Instance.Post(request);
	}
	public void LevelUpBuild(ClanLevelUpType a_type)
	{
		// Leader-only actions return silently when the player is neither master nor sub leader;
		// nothing is posted and no callback runs.
		if(IsLeader() == false)
			return;
		// -------------------------------------
		LevelupGuildBuildRequest request		= new LevelupGuildBuildRequest();
		request.type							= a_type;
		// Guild-changing requests carry the current MaxChatVer as chatVer.
		request.chatVer							= MaxChatVer;
		UnityWebRequest.Instance.Post(request);
	}
	public void Transfer(ClanTransferType a_type, int a_id)
	{
		if(IsLeader() == false)
			return;
		// -------------------------------------	
		if(m_members.Exists(content => content.id == a_id) == false)
			return;

		// This point is reached only for a target found in the cached member list. verify is the
		// encrypted text of the cached member count; for example, a count of 12 sends
		// SecretEncrypt.Encrypt of "12".
		TransferGuildRequest request			= new TransferGuildRequest();
		request.target							= a_id;
		request.type							= a_type;
		request.verify							= SecretEncrypt.Encrypt(m_data.count.ToString());
		request.chatVer							= MaxChatVer;
		UnityWebRequest.Instance.Post(request);
	}
	public void Kick(int a_id)
	{
		if(IsLeader() == false)
			return;
		// Neither the master nor any sub leader can be kicked; both are checked against the cached
		// leader and sub_leaders.
		if(IsLeader(a_id) == true)	
			return;
		if(m_members.Exists(content => content.id == a_id) == false)
			return;

		KickGuildMemberRequest request			= new KickGuildMemberRequest();
		request.target							= a_id;
		request.verify							= SecretEncrypt.Encrypt(m_data.count.ToString());
		request.chatVer							= MaxChatVer;
		UnityWebRequest.Instance.Post(request);
	}
	public void ChangeGuildSetting(ClanSettingType a_type, string a_value, string a_value2)
	{
		if(IsLeader() == false)
			return;
		// -------------------------------------
		ChangeGuildSettingRequest request		= new ChangeGuildSettingRequest();
		request.type							= a_type;
		request.value							= a_value;
		// Only value2 is encrypted; value is sent as given.
		request.value2							= SecretEncrypt.Encrypt(a_value2);
		request.chatVer							= MaxChatVer;
		UnityWebRequest.Instance.Post(request);
	}
	public void VerifyGuildMember(bool a_bApply, int a_id)
	{
		if(IsLeader() == false)
			return;
		// -------------------------------------
		VerifyGuildMemberRequest request		= new VerifyGuildMemberRequest();
		request.target							= a_id;
		request.bVerify							= a_bApply;
		request.chatVer							= MaxChatVer;
		UnityWebRequest.Instance.Post(request);
	}
	public void CreateGuild(string a_name, ClanInviteType a_type, string a_info, string a_password)
	{
		// -------------------------------------
		CreateGuildRequest request				= new CreateGuildRequest();
		request.name							= a_name;
		request.invite_type						= a_type;
		request.info							= a_info;
		// The password is encrypted with SecretEncrypt before sending, as in ApplyGuild.
		request.password						= SecretEncrypt.Encrypt(a_password);
		UnityWebRequest.Instance.Post(request);
	}
	public void ApplyGuild(int a_id, string a_password)
	{
		ApplyGuildRequest request				= new ApplyGuildRequest();
		request.guildid							= a_id;
		request.password						= SecretEncrypt.Encrypt(a_password);
		UnityWebRequest.Instance.Post(request);
	}
	public void CancelApplyGuild(int a_id)
	{
		CancelApplyGuildRequest request			= new CancelApplyGuildRequest();
		request.guildid							= a_id;
		UnityWebRequest.Instance.Post(request);
	}
	public void AskRecommandGuilds()
	{
		QueryRecommendGuildRequest request		= new QueryRecommendGuildRequest();
		UnityWebRequest.Instance.Post(request);
	}
	public void SearchGuild(bool a_byGuild, int a_code)
	{
		SearchGuildRequest request				= new SearchGuildRequest();
		request.byGuild							= a_byGuild;
		request.code							= a_code;
		UnityWebRequest.Instance.Post(request);
	}
	public void LeaveGuild()
	{
		LeaveGuildRequest request				= new LeaveGuildRequest();
		// verify is the encrypted text of the cached dedication_total.
		request.verify							= SecretEncrypt.Encrypt(m_data.dedication_total.ToString());
		UnityWebRequest.Instance.Post(request);
	}
	public void Replace()
	{
		ReplaceGuildRequest request				= new ReplaceGuildRequest();
		request.chatVer							= MaxChatVer;
		UnityWebRequest.Instance.Post(request);
	}
	// -------------------------------------------
	public void QueryMemberSingle(int a_id)
	{
		QueryGuildMembersSingleRequest request	= new QueryGuildMembersSingleRequest();
		request.target							= a_id;
		// Unlike the other requests, this one is posted with a second argument of false; its reply
		// is handled by GetMemberSingleResponse.
		UnityWebRequest.Instance.Post(request, false);
	}
	#endregion
	// -------------------------------------------------
	#region do
	public bool IsLeader()
	{
		// Without a guild, any permission left in the cache does not count.
		if(HasGuild() == false)
			return false;

		return (m_data.permission == ClanMemberPermission.MASTER ||  m_data.permission == ClanMemberPermission.SUB);
	}
	public bool IsMasterLeader()
	{
		// Unlike IsLeader(), this check does not test HasGuild first.
		return  (m_data.permission == ClanMemberPermission.MASTER);
	}
	public bool IsLeader(int a_id)
	{
		// Tests the given member id against the cached leader and sub_leaders, not against
		// permissions.
		return  (m_data.sub_leaders.Contains(a_id) == true || IsMasterLeader(a_id) == true);
	}
	public bool IsSubLeader(int a_id)
	{
		return  (m_data.sub_leaders.Contains(a_id) == true);
	}
	public bool IsMasterLeader(int a_id)
	{
		return  (m_data.leader == a_id);
	}
	public bool HasGuild()
	{
		return m_data.guild > 0;
	}
	public bool IsInApply()
	{
		bool applyFlag								= false;
		// True only when the player has pending applications, has status INAPPLY, and at least one
		// applied guild id is in the current recommended list; an empty recommended list gives
		// false.
		if(m_data.guild_apply.Count > 0 && m_data.status == ClanMemberStatus.INAPPLY)
		{
			applyFlag								= m_publicGuilds.Exists(content => m_data.guild_apply.Contains(content.id));
		}
		return applyFlag;
	}
	private void CleanCurrentClan()
	{
		// Resets guild info, resources and chat to empty values with id -1, then saves; the
		// player's own membership fields, such as guild and status, are kept.
		m_data.id							= -1;
		m_data.name							= string.Empty;
		m_data.count						= 0;
		m_data.info_out						= string.Empty;
		m_data.info_in						= string.Empty;
		m_data.level						= 0;
		m_data.code							= 0;
		m_data.invite_type					= ClanInviteType.FREE;
		m_data.password						= string.Empty;
		m_data.createDate					= DateTime.MinValue;
		m_data.creater						= string.Empty;
		m_data.leader						= -1;
		m_data.sub_leaders					= new List<int>();

		m_data.money						= 0;
		m_data.sub							= new List<int>();

		m_data.m_chat						= new List<ChatPacket>();
		m_data.maxChatVer					= 0;
		Save();
	}

	private void CleanChatData()
	{
		// Without config nothing is trimmed at all, including by the m_maxChatData limit.
		if (DataManager.Config == null) 
			return;

		List<ChatPacket> removePacket = new List<ChatPacket>();
		// ---------------------------------------
		// 清除過期聊天紀錄
		foreach(ChatPacket packet in m_data.m_chat)
		{
			// Age is counted in whole calendar days. Example: with ClanCleanChatDate at 7 and
			// today the 10th, a chat from the 2nd is 8 days old and is removed, while one from the
			// 3rd is 7 days old and is kept.
			if((TempDataManager.Ins.Now.Date - packet.m_date.Date).Days > DataManager.Config.ClanCleanChatDate)
			{
				removePacket.Add(packet);
			}
		}
		m_data.m_chat.RemoveAll(x=>removePacket.Exists(y=>y==x));
		// ---------------------------------------
		// 清除超出可用值聊天紀錄
		while(m_data.m_chat.Count > m_maxChatData)
		{
			// Entries are dropped from the front of the sorted list until at most m_maxChatData
			// remain; if m_maxChatData is 0, the whole history is removed.
			m_data.m_chat.RemoveAt(0);
		}
	}
	/// <summary>
	/// Checks the member message.
	/// 檢查聊天訊息，若為公會人員變更訊息，則回傳人員ID
	/// </summary>
	/// <returns>The member message.</returns>
	/// <param name="responseChat">Response chat.</param>
	private int CheckMemberMessage(ChatPacket responseChat)
	{
		// The comment is read as fixed-width fields, each trimmed: characters 0 to 9 give the
		// type, 20 to 29 the first parameter and 30 to 39 the second. Short text yields empty
		// fields; for example, a 25-character comment gives param1 from characters 20 to 24 and an
		// empty param2.
		string broadCastType					= responseChat.m_comment.Substring(0, Mathf.Min(responseChat.m_comment.Length, 10)).Trim();
		string param1							= responseChat.m_comment.Substring(Mathf.Min(responseChat.m_comment.Length, 20), Mathf.Max(Mathf.Min(responseChat.m_comment.Length - 20, 10),0)).Trim();
		string param2							= responseChat.m_comment.Substring(Mathf.Min(responseChat.m_comment.Length, 30), Mathf.Max(Mathf.Min(responseChat.m_comment.Length - 30, 10),0)).Trim();
		// Types 007 and 008 take the ID from param1, and 009 and 010 take it from param2;
		// int.Parse throws if that field is empty or not a number.
		if(broadCastType == "007" || broadCastType == "008")
		{
			return int.Parse(param1);
		}
		else if(broadCastType == "009" || broadCastType == "010")
		{
			return int.Parse(param2);
		}
		return -1;
	}
	#endregion
}
