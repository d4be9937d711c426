/*
 * Holds three in-memory FriendPacket lists for friends, strangers and recommendations, each filled
 * by its own response handler registered in Start. HandleVerSync compares the server version with
 * a local svn field and requests the full friend list when they differ. ChangeState turns a friend
 * entry's current state and an accept or decline choice into a new state, checks the rank-based
 * friend cap and the invite cap, and posts a state change or a gift. Lookups search these lists by
 * id; this manager never calls Load or Save, and AssignData ignores its argument.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendDataManager : ProtectDataManager<FriendData>
{
    [HideInInspector]
    public List<EventDelegate> onQuery = new List<EventDelegate>();
    private List<FriendPacket> m_list = new List<FriendPacket> ();
    private List<FriendPacket> m_stranger = new List<FriendPacket>();
    private List<FriendPacket> m_recommand = new List<FriendPacket>();

    /// <summary>
    /// Starts at -1 and is kept only in this object, so the first HandleVerSync with any other
    /// version queries the list.
    /// </summary>
    private int svn = -1;

    public UIWarningMsg m_friendFullMsg;
    public UIWarningMsg m_inviteTooManyMsg;

    private static FriendDataManager m_instance = null;   
	
    public static FriendDataManager Ins
	{
		get
		{
			return m_instance;
		}
	}

    private void Awake()
    {
        if(m_instance == null)
        {
            m_instance = this;
        }
    }

    void Start()
    {
        WebResponseDispatcher.Register("FriendListResponse", GetListResponse);
        WebResponseDispatcher.Register("LoadStrangerResponse", GetStrangerResponse);
        WebResponseDispatcher.Register("FriendRecommendResponse", GetRecommandResponese);
        WebResponseDispatcher.Register("FriendStateResponse", GetStateResponese);
    }

    void OnDestroy()
    {
        WebResponseDispatcher.UnRegister("FriendListResponse", GetListResponse);
        WebResponseDispatcher.UnRegister("LoadStrangerResponse", GetStrangerResponse);
        WebResponseDispatcher.UnRegister("FriendRecommendResponse", GetRecommandResponese);
        WebResponseDispatcher.UnRegister("FriendStateResponse", GetStateResponese);
	}

    public override void AssignData(FriendData data)
    {

    }

    public List<FriendPacket> GetFriends()
    {
        return m_list;
    }

    public List<FriendPacket> GetStrangers()
    {
        return m_stranger;
    }

    public List<FriendPacket> GetRecommands()
    {
        return m_recommand;
    }

    /// <summary>
    /// Searches friends, then strangers, then recommendations and returns the first match, so an id
    /// found in several lists yields the friend entry; with no match it returns
    /// default(FriendPacket).
    /// </summary>
    public FriendPacket GetBuddyPacket(int friendId)
    {
        if(m_list.Exists(item => item.id == friendId))
        {
            return m_list.Find(item => item.id == friendId);
        }

        if(m_stranger.Exists(item => item.id == friendId))
        {
            return m_stranger.Find(item => item.id == friendId);
        }

        if(m_recommand.Exists(item =>item.id == friendId))
        {
            return m_recommand.Find(item => item.id == friendId);
        }

        return default(FriendPacket);
    }

    /// <summary>
    /// True for an id listed among strangers or recommendations that is not also in the friend
    /// list.
    /// </summary>
    public bool IsStranger(int friendId)
    {
        return (m_stranger.Exists(item => item.id == friendId)
            || m_recommand.Exists(item => item.id == friendId))
            && !m_list.Exists(item => item.id == friendId);
    }

    /// <summary>
    /// A friend entry whose state is 0 does not count as related.
    /// </summary>
    public bool IsRelatedFriend(int friendId)
    {
        return m_list.Exists(item => item.id == friendId && item.state != 0);
    }

    public void InviteFriend(int friendId)
    {
        ChangeState(friendId, true);
    }

	public void HandleVerSync(int a_ver)
	{
		// svn is updated right after posting, before any reply, so a repeat call with the same
		// version instead marks the data synced and runs onQuery if it was not synced yet.
		if (svn != a_ver)
		{
			QueryAllFriend();

			svn = a_ver;
		}

		else if (!IsSync)
		{
            IsSync = true;

            if (onQuery != null)
            {
                EventDelegate.Execute(this.onQuery);
            }            
		}
	}

    public void QueryAllFriend()
    {
       FriendListRequest request = new FriendListRequest();
       UnityWebRequest.Instance.Post<FriendListRequest>(request,false);
    }

    public void GetListResponse(string jsonText)
    {
        // Set before parsing, so even an empty reply counts as synced and listeners still run.
        IsSync = true;
        if (jsonText.Length > 0)
        {
            // The friend list is cleared only for a non-empty reply; each entry is then rebuilt
            // from its compressed form and tagged ApplyFrom.Normal.
            m_list.Clear();

            FriendListCompressResponse response = JsonConverter.ToObject<FriendListCompressResponse>(jsonText);

            if (response.list != null)
            {
                foreach (CompressFriendPacket content in response.list)
                {
                    FriendPacket packet = new FriendPacket();
                    packet.ParseFromCompress(content);
                    packet.applyfrom = ApplyFrom.Normal;

                    m_list.Add(packet);
                }
            }
        }

        if (onQuery != null)
        {
            EventDelegate.Execute(this.onQuery);
        }
    }

    public void GetStrangerResponse(string jsonText)
    {
        if (jsonText.Length > 0)
        {
            LoadStrangerResponse response = JsonConverter.ToObject<LoadStrangerResponse>(jsonText);

            if (response.list != null)
            {
                // The reply's list object replaces the old one. When the reply has no list, the
                // previous strangers are kept and tagged again, and no listener runs here.
                m_stranger = response.list;
            }


            for (int i = 0; i < m_stranger.Count; ++i)
            {
                // Each entry is read out, changed and written back into its slot, so the list ends
                // up holding the tagged value.
                FriendPacket Ftmp = m_stranger[i];
                Ftmp.applyfrom = ApplyFrom.Normal;
                m_stranger[i] = Ftmp;
            }
            
        }
    }

    public void GetRecommandResponese(string jsonText)
    {
        if (jsonText.Length > 0)
        {
            FriendRecommendResponse response = JsonConverter.ToObject<FriendRecommendResponse>(jsonText);

            if (response.list != null)
            {
                m_recommand = response.list;
            }

            for (int i = 0; i < m_recommand.Count; ++i)
            {
                FriendPacket Ftmp = m_recommand[i];
                Ftmp.applyfrom = ApplyFrom.Normal;
                m_recommand[i] = Ftmp;
            }
        }
    }

    public void GetStateResponese(string jsonText)
    {
        if (jsonText.Length > 0)
        {
            FriendStateResponse response = JsonConverter.ToObject<FriendStateResponse>(jsonText);

            // Replaces the friend entry that has the target's id, or appends the target when no
            // such entry exists.
            if (m_list.Exists(item => item.id == response.target.id))
            {
                m_list[m_list.FindIndex(item => item.id == response.target.id)] = response.target;
            }
            else
            {
                m_list.Add(response.target);
            }

        }
    }

    /// <summary>
    /// Maps the entry's current state and the choice to a new state, where -1 means nothing is
    /// posted: ACCEPT gives -1 on accept and 0 on decline, INVITED gives 3 or 0, INVITING gives 0
    /// or -1, and NONE gives 1 or -1. Example: accepting an INVITED entry while MaxFriendByRank
    /// returns 20 and 20 entries already have state 3 shows m_friendFullMsg and posts nothing.
    /// </summary>
    public void ChangeState(int a_id , bool a_bAccept)
    {
        FriendPacket packet = m_list.Find(content => content.id == a_id);

        int state = 0;

        switch ((FriendState)packet.state)
        {
            case FriendState.ACCEPT:
                state = a_bAccept ? -1 : 0;
                break;
            case FriendState.INVITED:
                state = a_bAccept ? 3 : 0;
                if (a_bAccept)
                {
                    if (Formula.MaxFriendByRank(UserProfileManager.Ins.Rank) <= m_list.FindAll(content => content.state == 3).Count)
                    {
                        WarningSystem.Instance.ShowWarningMessage(m_friendFullMsg, null);
                        return;
                    }
                }
                break;
            case FriendState.INVITING:
                state = a_bAccept ? 0 : -1;
                break;
            case FriendState.NONE:
                if (a_bAccept)
                {
                    // Accepting a NONE entry sends an invite, which is refused once the number of
                    // entries with state 1 reaches Define.FRIEND_INVITE_MAX.
                    if (Define.FRIEND_INVITE_MAX <= m_list.FindAll(content => content.state == 1).Count)
                    {
                        WarningSystem.Instance.ShowWarningMessage(m_inviteTooManyMsg, null);
                        return;
                    }
                }
                state = a_bAccept ? 1 : -1;
                break;
            default:
                break;
        }

        // Checks the state from before the change: accepting an entry already at 3 that has gifted
        // set sends a gift instead of a state request.
        if (packet.state == 3 && a_bAccept)
        {
            if (packet.gifted)
            {
                SendGift(a_id);
                return;
            }
        }

        // Only a non-negative state is posted, with the packet carrying the new state and a_id as
        // its target.
        if (state >= 0)
        {
            packet.state = state;
            packet.id = a_id;
            FriendStateRequest request = new FriendStateRequest();
            request.target = packet;

            UnityWebRequest.Instance.Post<FriendStateRequest>(request,true);
        }
    }

    /// <summary>
    /// Wraps one id in a list for the list overload, which posts a single FriendGiftRequest for all
    /// targets.
    /// </summary>
    void SendGift(int a_target)
    {
        List<int> targets = new List<int>();
        targets.Add(a_target);
        SendGift(targets);
    }

    public void SendGift(List<int> a_targets)
    {
        FriendGiftRequest request = new FriendGiftRequest();
        request.targetIDs = a_targets;

        UnityWebRequest.Instance.Post<FriendGiftRequest>(request, true);
    }
}
