/*
 * Drives the friend screen: tabs that group friends by state, a search and recommendation tab,
 * bulk and per-row actions, gifting, a Facebook invite flow and a mode for picking a battle
 * helper. Start subscribes to data-manager events and to named server responses, builds a preview
 * row for delete confirmation and loads the first lists; OnDestroy removes those subscriptions and
 * the row events. Row buttons reach OnAccept, OnReject and OnBattleClick through FriendView
 * events. Actions go to FriendDataManager or out as posted requests, and the registered response
 * handlers refresh the affected tabs. OpenForBattle repurposes tab 0 and hides the usual controls
 * until OnQuery calls showtopbtn again.
 */
using UnityEngine;
using System;
using System.Collections;
using Facebook;
using System.Collections.Generic;

public class FriendManager : ReuseListBoard<FriendView, FriendPacket>
{
	public GameObject[] subPanel;
	public GameObject[] noFriend;
	public GameObject deleteWindow;
	public GameObject deleteUnitRoot;
	public GameObject mainMapTip;
	public GameObject m_searchTitle;
	public GameObject m_recommandTitle;
	public GameObject m_bigBG;

	public UIButton searchBtn;
	public SpriteNumberEx m_inviteID;
	public SpriteNumberEx curCount;
	public SpriteNumberEx maxCount;

	/// <summary>
	/// Current tab, set in CustomTab; GetStateResponese uses it to refresh only that tab's
	/// placeholder and sub panel.
	/// </summary>
	FriendPage m_curPage;
	/// <summary>
	/// Preview row created in Start under deleteUnitRoot and refilled by DeleteCheck for each
	/// confirmation.
	/// </summary>
	FriendUnit m_deleteUnit;
	/// <summary>
	/// Written by DeleteCheck and read by OnDelete, so only the most recent confirmation request is
	/// acted on.
	/// </summary>
	int m_curDeleteId;
	/// <summary>
	/// Info-display flag pushed to every view by UpdateSwitchInfo; OnSwitchInfo flips it and
	/// OnQueryForBattle forces it to true.
	/// </summary>
	bool m_bInfoToggle;

	[SerializeField]
	public UIWarningMsg m_friendSearchFailMsg;
	[SerializeField]
	public UIWarningMsg m_rejectAllMsg;
	[SerializeField]
	public UIWarningMsg m_cancelInviteAllMsg;
	[SerializeField]
	public UIWarningMsg m_giftSucessMsg;
	[SerializeField]
	public UIWarningMsg m_giftNoTargetMsg;
	[SerializeField]
	public UIWarningMsg m_FBInviteMsg;
	[SerializeField]
	public DesName m_FBAcceptName;
	[SerializeField]
	public UIWarningMsg m_FBSucessMsg;

	#region FOR_BATTLE_ONLY
	public GameObject m_tab;
	public GameObject m_friend;
	public UIButton m_btnclosetostage;
	public MainUIAnimTrigger m_mainuitrigger;
	public StageManager m_stm;
	public PartyManager m_partym;
	public GameObject m_friendCount;
	public KeepButtonPressed m_infoSwitch;
	#endregion

	#region for comparer
	static System.Predicate<FriendPacket> findFriend = (FriendPacket content) =>
	{
		return content.state == (int)FriendState.ACCEPT;
	};
	static System.Predicate<FriendPacket> findNoneInvited = (FriendPacket content) =>
	{
		return content.state == (int)FriendState.INVITED;
	};
	static System.Predicate<FriendPacket> findNone = (FriendPacket content) =>
	{
		return content.state == (int)FriendState.NONE;
	};

	private static Dictionary<string, int> SortTypeForGameStat = new Dictionary<string, int>()
	{
		{"0", 0}, {"1", 2}, {"2", 3}, {"3",  1}
	};

	#endregion

	#region Basic
	/// <summary>
	/// Handlers are registered before OnRefresh posts its request, so the recommendation reply
	/// already has GetRecommandResponese waiting; OnQuery fills the lists before Tab so the panel
	/// checks see real counts.
	/// </summary>
	void Start()
	{
		EventDelegate.Add(FriendDataManager.Ins.onQuery,
		   new EventDelegate.Callback(OnQuery));
		EventDelegate.Add(UserProfileManager.Ins.onSyncParam,
			new EventDelegate.Callback(OnParamChanged));
		WebResponseDispatcher.Register(
			"FriendStateResponse",
			new ResponseCallback(GetStateResponese));
		WebResponseDispatcher.Register(
			"FriendRecommendResponse",
			new ResponseCallback(GetRecommandResponese));
		WebResponseDispatcher.Register(
			"FriendSearchResponse",
			new ResponseCallback(GetSearchResponese));
		WebResponseDispatcher.Register(
			"FBInviteResponse",
			new ResponseCallback(HandleFBInvite));
		WebResponseDispatcher.Register(
			"FriendGiftResponse",
			new ResponseCallback(HandleGiftResponese));
		Init();
		OnQuery();
		OnRefresh();
		Tab("0");
		// Stays disabled until OnSearchValied sees a nine-character input.
		searchBtn.isEnabled = false;
		m_inviteID.Number = UserProfileManager.Ins.InviteCode;
		// The delete preview is built from the same prefab as the list rows, so it renders a
		// packet exactly like a row.
		GameObject unit = Instantiate(UnitPrefab) as GameObject;
		unit.transform.parent = deleteUnitRoot.transform;
		unit.transform.localPosition = Vector3.zero;
		unit.transform.localRotation = Quaternion.identity;
		unit.transform.localScale = Vector3.one;
		this.m_deleteUnit = unit.GetComponent<FriendUnit>();
	}

	/// <summary>
	/// Removing a freshly created delegate still works, because delegates compare equal when their
	/// target and method match.
	/// </summary>
	public override void OnDestroy()
	{
		EventDelegate.Remove(FriendDataManager.Ins.onQuery,
			new EventDelegate.Callback(OnQuery));
		EventDelegate.Remove(UserProfileManager.Ins.onSyncParam,
			new EventDelegate.Callback(OnParamChanged));
		WebResponseDispatcher.UnRegister(
			"FriendStateResponse",
			new ResponseCallback(GetStateResponese));
		WebResponseDispatcher.UnRegister(
			"FriendRecommendResponse",
			new ResponseCallback(GetRecommandResponese));
		WebResponseDispatcher.UnRegister(
			"FriendSearchResponse",
			new ResponseCallback(GetSearchResponese));
		WebResponseDispatcher.UnRegister(
			"FBInviteResponse",
			new ResponseCallback(HandleFBInvite));
		WebResponseDispatcher.UnRegister(
			"FriendGiftResponse",
			new ResponseCallback(HandleGiftResponese));
		// Detaches the row handlers that OnQuery attached.
		for (int i = 0; i < TagCount; ++i)
		{
			ReuseViews[i].mAcceptEvent -=
				new FriendView.AcceptEvent(OnAccept);
			ReuseViews[i].mRejectEvent -=
				new FriendView.RejectEvent(OnReject);
		}
		subPanel = null;
		noFriend = null;
		deleteWindow = null;
		deleteUnitRoot = null;
		searchBtn = null;
		curCount = null;
		maxCount = null;
		m_deleteUnit = null;
		base.OnDestroy();
	}

	public void OnEnterPanel()
	{
		OnQuery();
		OnParamChanged();

		Tab("0");
		Sort("3");
	}

	/// <summary>
	/// FriendPage.NONE hides the large background; the current sort is reapplied so the newly shown
	/// tab is ordered too.
	/// </summary>
	public override void CustomTab(int a_index)
	{
		m_curPage = (FriendPage)a_index;
		m_bigBG.SetActive(!(m_curPage == FriendPage.NONE));
		UpdateSubPanel(a_index);
		UpdateNoFriend(a_index);
		SortIndex(m_curSortIndex, true);
	}
	#endregion

	#region UI
	/// <summary>
	/// The empty-list placeholder appears only for the selected tab and only when its view has no
	/// rows; noFriend may be shorter than TagCount, hence the length guard.
	/// </summary>
	void UpdateNoFriend(int a_index)
	{
		for (int i = 0; i < TagCount; ++i)
		{
			if (noFriend.Length > i)
			{
				noFriend[i].SetActive(
					i == a_index && ReuseViews[i].Count == 0);
			}
		}
	}

	/// <summary>
	/// Tab 3, which holds search results and recommendations, keeps its sub panel visible even when
	/// empty, while the other tabs show theirs only when they have rows; passing -1 matches no tab
	/// and hides them all.
	/// </summary>
	void UpdateSubPanel(int a_index)
	{
		for (int i = 0; i < TagCount; ++i)
		{
			if (subPanel.Length > i && subPanel[i] != null)
			{
				subPanel[i].SetActive(
					i == a_index &&
					(ReuseViews[i].Count != 0 || i == 3));
			}
		}
	}
	#endregion

	#region UIEvent
	public void OnSearchValied(string a_str)
	{
		// Invite codes are nine characters; nine digits top out at 999,999,999, which fits the
		// Int32 conversion in OnSearch.
		searchBtn.isEnabled = a_str.Length == 9;
	}

	public void OnSearch(string a_str)
	{
		// Clearing tab 3 first keeps old results from lingering until GetSearchResponese fills it.
		ReuseViews[3].Apply(new List<FriendPacket>());
		FriendSearchRequest friendSearchReq = new FriendSearchRequest();
		// The text must be numeric for ToInt32 to succeed.
		friendSearchReq.intviteCode = System.Convert.ToInt32(a_str);
		UnityWebRequest.Instance.Post(friendSearchReq);
	}

	/// <summary>
	/// The reply arrives in GetRecommandResponese, which replaces the contents of tab 3.
	/// </summary>
	public void OnRefresh()
	{
		FriendRecommendRequest friendRecommandReq = new FriendRecommendRequest();
		UnityWebRequest.Instance.Post(friendRecommandReq);
	}

	public void OnAcceptAll()
	{
	}

	public void OnRejectAll()
	{
		WarningSystem.Instance.ShowWarningMessageYesNo(
			m_rejectAllMsg,
			OnRejectAllSure);
	}

	/// <summary>
	/// FindAll returns a new list, so ChangeState can alter the friend data without disturbing this
	/// loop; every invited packet is sent a false state change.
	/// </summary>
	public void OnRejectAllSure()
	{
		var packets = FriendDataManager.Ins.GetFriends().FindAll(
			(content) =>
			{
				return content.state == (int)FriendState.INVITED;
			});
		foreach (FriendPacket packet in packets)
		{
			FriendDataManager.Ins.ChangeState(
				packet.id,
				false);
		}
	}

	public void OnCancelInviteAll()
	{
		WarningSystem.Instance.ShowWarningMessageYesNo(
			m_cancelInviteAllMsg,
			OnCancelInviteSure);
	}

	/// <summary>
	/// Same snapshot pattern as OnRejectAllSure, but for outgoing invitations, and each one gets a
	/// true state change.
	/// </summary>
	public void OnCancelInviteSure()
	{
		var packets = FriendDataManager.Ins.GetFriends().FindAll(
			(content) =>
			{
				return content.state == (int)FriendState.INVITING;
			});
		foreach (FriendPacket packet in packets)
		{
			FriendDataManager.Ins.ChangeState(
				packet.id,
				true);
		}
	}

	/// <summary>
	/// Only accepted friends whose gifted flag is true qualify; FriendUnit uses that same flag to
	/// enable the per-row gift button. With no target a warning is shown and nothing is sent;
	/// otherwise all ids go in one SendGift call, answered in HandleGiftResponese.
	/// </summary>
	public void OnSendAllGift()
	{
		var packets = FriendDataManager.Ins.GetFriends().FindAll(
			(content) =>
			{
				return content.state == (int)FriendState.ACCEPT && content.gifted == true;
			});
		if (packets.Count == 0)
		{
			WarningSystem.Instance.ShowWarningMessage(m_giftNoTargetMsg);
			return;
		}
		List<int> list = new List<int>();
		foreach (FriendPacket packet in packets)
		{
			list.Add(packet.id);
		}
		FriendDataManager.Ins.SendGift(list);
	}

	public void OnAccept(int a_id)
	{
		FriendDataManager.Ins.ChangeState(
			a_id,
			true);
	}

	/// <summary>
	/// Removing an accepted friend needs confirmation through DeleteCheck; any other state is
	/// changed at once.
	/// </summary>
	public void OnReject(int a_id)
	{
		FriendPacket fp =
			FriendDataManager.Ins.GetFriends().Find((content) =>
			{
				return content.id == a_id;
			});
		if (fp.state == (int)FriendState.ACCEPT)
		{
			DeleteCheck(fp);
		}
		else
		{
			FriendDataManager.Ins.ChangeState(
				a_id,
				false);
		}
	}

	/// <summary>
	/// The preview is filled with bCustomState[0] false, which makes FriendUnit show the
	/// player-info block; its buttons are hidden so it cannot trigger actions itself.
	/// </summary>
	public void DeleteCheck(FriendPacket fp)
	{
		m_curDeleteId = fp.id;
		TPacketState packetState;
		packetState.bToggle = false;
		packetState.bCustomState = new bool[] { false };
		m_deleteUnit.Apply(0, fp, packetState);
		m_deleteUnit.buttonAccept.gameObject.SetActive(false);
		m_deleteUnit.buttonReject.gameObject.SetActive(false);
		m_deleteUnit.buttonSingle.gameObject.SetActive(false);
		deleteWindow.SetActive(true);
	}

	public void OnDelete(string a_ok)
	{
		// Only the exact string "OK" removes the friend; any other value just closes the window.
		if (a_ok == "OK")
		{
			FriendDataManager.Ins.ChangeState(
				m_curDeleteId,
				false);
		}
		deleteWindow.SetActive(false);
	}
	public void OnPlatform(string a_platfrom_name)
	{
		// Marked "1" before the Facebook flow; LoginCallback on cancel and FeedCallback when it
		// finishes set it back to "0".
		PlayerPrefs.SetString("NotificationBind", "1");
		switch (a_platfrom_name)
		{
		case "FB":
			FBProcess();
			break;
		case "Weibo":
			break;
		}

	}
	public void OnSwitchInfo()
	{
		m_bInfoToggle = !m_bInfoToggle;
		UpdateSwitchInfo();
	}

	void UpdateSwitchInfo()
	{
		for (int i = 0; i < TagCount; ++i)
		{
			ReuseViews[i].SwitchInfo(m_bInfoToggle);
		}
	}
	#endregion

	#region Event
	public void OnParamChanged()
	{
		maxCount.Number = Formula.MaxFriendByRank(UserProfileManager.Ins.Rank);
	}

	/// <summary>
	/// Rebuilds every tab except tab 3 from the full friend list, puts each tab's tip and the
	/// main-map tip under the count of tab 1, and restores controls that battle mode hid.
	/// </summary>
	public void OnQuery()
	{
		showtopbtn();
		List<FriendPacket> list = FriendDataManager.Ins.GetFriends();


		for (int i = 0; i < TagCount; ++i)
		{
			if (i != 3)
				{ ReuseViews[i].Apply(list.FindAll(  (content) =>{return content.state == TagCount-i-1; })); }
			Tips[i].SetActive(i == 1 && ReuseViews[i].Count > 0);
			ReuseViews[i].OnEnable();
			// Attaching only while the event is null stops repeated OnQuery calls from stacking
			// duplicate handlers.
			if (ReuseViews[i].mAcceptEvent == null)
			{
				ReuseViews[i].mAcceptEvent += new FriendView.AcceptEvent(OnAccept);
			}
			if (ReuseViews[i].mRejectEvent == null)
			{
				ReuseViews[i].mRejectEvent += new FriendView.RejectEvent(OnReject);
			}
		}


		// The friend counter shows the size of tab 0.
		curCount.Number = ReuseViews[0].Count;
		mainMapTip.SetActive(ReuseViews[1].Count>0 );
		UpdateSwitchInfo();
		UpdateSortArrow();
	}

	/// <summary>
	/// An incremental update: the single changed packet is added to the tab matching its new state
	/// and removed from every other tab, so it moves between tabs without reloading the whole list.
	/// Empty text is ignored.
	/// </summary>
	public void GetStateResponese(string jsonText)
	{
		if (jsonText.Length > 0)
		{
			FriendStateResponse friendStateResp = JsonConverter.ToObject<FriendStateResponse>(jsonText);

				for (int i = 0; i < TagCount; ++i)
				{

				if (friendStateResp.target.state == TagCount - i - 1)
				{ ReuseViews[i].Add(friendStateResp.target); }
				else
				{ ReuseViews[i].Remove(friendStateResp.target); }
				Tips[i].SetActive(i == 1 && ReuseViews[i].Count > 0);
				ReuseViews[i].OnEnable();
			}
			curCount.Number = ReuseViews[0].Count;
			mainMapTip.SetActive(ReuseViews[1].Count > 0);
			UpdateSwitchInfo();
			UpdateNoFriend((int)m_curPage);
			UpdateSubPanel((int)m_curPage);

		}
	}

	/// <summary>
	/// Tab 3 is shared between recommendations and search results; the two titles tell the player
	/// which one is showing.
	/// </summary>
	public void GetRecommandResponese(string jsonText)
	{
		if (jsonText.Length > 0)
		{
			m_searchTitle.SetActive(false);
			m_recommandTitle.SetActive(true);
			FriendRecommendResponse friendSearchResp = JsonConverter.ToObject<FriendRecommendResponse>(jsonText);
			ReuseViews[3].Apply(friendSearchResp.list);
			ReuseViews[3].OnEnable();
		}
	}

	public void GetSearchResponese(string jsonText)
	{
		if (jsonText.Length > 0)
		{
			m_searchTitle.SetActive(true);
			m_recommandTitle.SetActive(false);
			List<FriendPacket> fplist = new List<FriendPacket>();
			FriendSearchResponse friendSearchResp = JsonConverter.ToObject<FriendSearchResponse>(jsonText);
            // A missing response or a target id of 0 counts as no match and shows the
            // search-failure warning.
            if (friendSearchResp != null && friendSearchResp.target.id != 0)
            {
                fplist.Add(friendSearchResp.target);
                ReuseViews[3].Apply(fplist);
                ReuseViews[3].OnEnable();
            }
			else
			{
				WarningSystem.Instance.ShowWarningMessage(
					m_friendSearchFailMsg);
			}
		}
	}

	public void HandleGiftResponese(string jsonText)
	{
		// The reward shown is count times the first coin value of the friend gift template: 3
		// gifts at 10 coins each shows 30.
		FriendGiftResponse friendSearchResp = JsonConverter.ToObject<FriendGiftResponse>(jsonText);
		if (friendSearchResp.count > 0)
		{
			GiftTemplate gt = DataManager.instance.GetStorage<GiftTemplateStorage>().GetAt(Define.FRIEND_GIFT_ID);
			WarningSystem.Instance.ShowWarningMessage(
					m_giftSucessMsg.title.Name,
					string.Format(
						m_giftSucessMsg.content.Name,
						friendSearchResp.count * gt.m_coins[0].m_value));
		}
	}

	/// <summary>
	/// Sorts first, fills tab 0 with candidates, then hides the usual controls.
	/// </summary>
	public void OpenForBattle(List<FriendPacket> strangerlist)
	{
		Sort("2");
		OnQueryForBattle(strangerlist);
		hidetopbtn();
		
	}
	/// <summary>
	/// Builds the helper list for a stage and shows it in tab 0 only. Every entry is marked
	/// ApplyFrom.Stage so FriendUnit shows the battle button instead of the usual friend actions.
	/// </summary>
	public void OnQueryForBattle(List<FriendPacket> strangerlist)
	{
        List<FriendPacket> list = FriendDataManager.Ins.GetFriends();
		List<FriendPacket> fplist = new List<FriendPacket>();
		foreach (var fp in list) //friend
		{
			if (fp.state == (int)FriendState.ACCEPT) 
			{
                FriendPacket tempFP = fp;
                tempFP.applyfrom = ApplyFrom.Stage;
				// Usable friends go to the front and others to the back; Insert(0) puts usable
				// friends in reverse of their list order.
				if  (CanUseFriend(fp))  {fplist.Insert(0, tempFP); }
				else {fplist.Add(tempFP);}
			}
		}
        foreach (var fp in strangerlist) // strange
        {
            FriendPacket tempFP = fp;
            tempFP.applyfrom = ApplyFrom.Stage;
            fplist.Add(tempFP);
        }

		// Tops up from recommendations until FRIEND_BATTLE + STRANGER_BATTLE entries exist,
		// skipping ids already in the list.
		if (fplist.Count < Define.FRIEND_BATTLE + Define.STRANGER_BATTLE) //strange recommand
		{ 
			int j = 0;
			List<FriendPacket> recommandlist = FriendDataManager.Ins.GetRecommands();
			while (fplist.Count < Define.FRIEND_BATTLE + Define.STRANGER_BATTLE && j <recommandlist.Count  )
			{
				FriendPacket tempfp = recommandlist[j];
				if (!fplist.Exists((content) => { return content.id == tempfp.id; }))
				{
                    tempfp.applyfrom = ApplyFrom.Stage;
					fplist.Add(tempfp);
				}
				j++;

			}

		}
		// Reached only when there are no accepted friends, no strangers and no new
		// recommendations; it takes the first FRIEND_BATTLE packets from the full list whatever
		// their state.
		if (fplist.Count == 0) //show friends
		{
			foreach (var fp in list)
			{
                FriendPacket tempfp = fp;
                tempfp.applyfrom = ApplyFrom.Stage;
                fplist.Add(tempfp);
				if (fplist.Count >= Define.FRIEND_BATTLE)
				{ break;}
			}
		}

        if (ReuseViews[0].mBattleEvent == null)
        {
            ReuseViews[0].mBattleEvent += new FriendView.BattleEvent(OnBattleClick);
        }
        // Replaces the contents of tab 0.
        ReuseViews[0].Apply(fplist);
		m_bInfoToggle = true;
		UpdateSwitchInfo();
		m_infoSwitch.SetOn(false);
		
				Tab("0");
				// Runs after Tab so it has the last word: -1 matches no index and every sub panel
				// is hidden.
				UpdateSubPanel(-1);
			
	}
    /// <summary>
    /// Shows the return-to-stage button and hides the friend counter, the tab sprites other than
    /// those named TabPrefab or Tip, and the FriendCount and NoFriend buttons; showtopbtn reverses
    /// each step.
    /// </summary>
    public void hidetopbtn()
    {
        m_btnclosetostage.gameObject.SetActive(true);
        m_friendCount.SetActive(false);
	
        {
            UISprite[] sprites = m_tab.GetComponentsInChildren<UISprite>(true);
            foreach (UISprite us in sprites)
            {
                if (us.gameObject.name != "TabPrefab" && us.gameObject.name != "Tip")
                { us.gameObject.SetActive(false); }

            }
        }
        {
            UIButton[] buttons = m_friend.GetComponentsInChildren<UIButton>(true);
            foreach (UIButton b in buttons)
            {
                if (b.gameObject.name == "FriendCount" || b.gameObject.name == "NoFriend")
                { b.gameObject.SetActive(false); }
            }
        }
    }
    public void showtopbtn()
	{
		m_btnclosetostage.gameObject.SetActive(false);
		m_friendCount.SetActive(true);
		{
			UISprite[] sprites = m_tab.GetComponentsInChildren<UISprite>(true);
			foreach (UISprite us in sprites)
			{
				if (us.gameObject.name != "TabPrefab" && us.gameObject.name != "Tip")
				{ us.gameObject.SetActive(true); }

			}
		}
		{
			UIButton[] buttons = m_friend.GetComponentsInChildren<UIButton>(true);
			foreach (UIButton b in buttons)
			{
				if (b.gameObject.name == "FriendCount" || b.gameObject.name=="NoFriend")
				{ b.gameObject.SetActive(true); }
			}
		}
	}
	/// <summary>
	/// Hands the chosen packet to the party manager, then switches the UI to the party screen.
	/// </summary>
	public void OnBattleClick(FriendPacket a_packet)
	{
		m_partym.battleFriend = a_packet;
		m_partym.ApplyForBattle();
		m_mainuitrigger.OpenParty();

	}
	public void GoBackToStage()
	{
		m_stm.GoBack();
		m_mainuitrigger.OpenStage();

	}

	/// <summary>
	/// A friend is usable if they logged in after their last use, or once more than two hours have
	/// passed since that use. Example: used at 10:00, logged in at 9:00, now 12:30; login is not
	/// later, but 12:30 is past 12:00, so the result is true. A date that fails to parse stays
	/// DateTime.MinValue.
	/// </summary>
	public bool CanUseFriend(FriendPacket friend )
	{
		DateTime lasUserTime, lastLoginTime;
		DateTime.TryParse(friend.lastUseDate, out lasUserTime);
		DateTime.TryParse(friend.lastLoginDate, out lastLoginTime);
		if (lastLoginTime > lasUserTime)
		{
			return true;
		}
		else
		{
			lasUserTime = lasUserTime.AddHours(2);
			if (TempDataManager.Ins.Now > lasUserTime)
			{
				return true;
			}
		}
		return false;
	}
	#endregion

	#region FB
	/// <summary>
	/// Asks for confirmation, showing the current invite count against the maximum and the
	/// per-invite return; Yes leads to FBProcessSure.
	/// </summary>
	private void FBProcess()
	{
		WarningSystem.Instance.ShowWarningMessageYesNo(
				m_FBInviteMsg.title.Name,
				string.Format(
					m_FBInviteMsg.content.Name,
					TempDataManager.Ins.m_fb_invite_count, Define.FB_INVITE_MAX),
				string.Format(
					m_FBInviteMsg.sub_content.Name,
					Define.FB_RETURN, Define.FB_INVITE_MAX), FBProcessSure, null, m_FBAcceptName.Name, StringTableManager.Instance.GetString(TextCategory.Resource_SystemMsg, "BTN_NO"));

	}

	/// <summary>
	/// Any existing session is logged out first, so the invite continues through init or a fresh
	/// login before FBFeeding.
	/// </summary>
	private void FBProcessSure()
	{
		if (FB.IsLoggedIn)
		{
			Debug.Log("FB isLogin at Invite");
			FB.Logout();
		}
		if (!FB.IsInitialized)
		{
			// Continues in OnInitComplete.
			FB.Init(OnInitComplete, "YOUR_FACEBOOK_APP_ID", true, true, true, false, true, OnHideUnity);
		}
		else if (!FB.IsLoggedIn)
		{
			FB.Login("publish_actions", LoginCallback);
		}
		else
		{
			FBFeeding();
		}
	}

	private void OnInitComplete()
	{
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);

		if (!FB.IsLoggedIn)
		{
			Debug.Log("FB start Login at Invite");
			FB.Login("publish_actions", LoginCallback);
		}
		else
		{
			FBFeeding();
		}
	}

	private void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
	}

	/// <summary>
	/// On error the result is only logged; on cancel the bind flag returns to "0"; on success the
	/// invite request is sent.
	/// </summary>
	void LoginCallback(FBResult result)
	{
		if (result.Error != null)
		{
			Debug.LogError("FB Error: " + result.Error);
		}
		else if (!FB.IsLoggedIn)
		{
			Debug.Log("Login cancelled by Player");
			PlayerPrefs.SetString("NotificationBind", "0");
		}
		else
		{
			Debug.Log("FB Feed After Login");
			FBFeeding();
		}
	}

	/// <summary>
	/// Coroutine that requests the logged-in user's Graph data and logs the reply text.
	/// </summary>
	private IEnumerator FBGetRealId()
	{
		string url = "https://graph.facebook.com/v2.0/?ids=http://www.facebook.com/"
		             + FB.UserId + "&access_token=" + FB.AccessToken;
		WWW www = new WWW(url);
		yield return www;
		Debug.Log("FB Login: " + www.text);
	}

	void FBFeeding()
	{
		FacebookDelegate callbackMethod = FeedCallback;
		// Opens the app-request dialog; the result comes back in FeedCallback.
		FB.AppRequest("Test", null, null, null, null, string.Empty, string.Empty, callbackMethod);
	}

	/// <summary>
	/// On success, the number of recipients in the "to" list is posted as an FBInviteRequest, and
	/// the reply is handled by HandleFBInvite. Whatever the outcome, the session is logged out and
	/// the bind flag reset.
	/// </summary>
	protected void FeedCallback(FBResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.Log("Error Response: " + result.Error);
		}
		else if (!string.IsNullOrEmpty(result.Text))
		{
			Debug.Log("Success Response: " + result.Text);
			FBFeedResponse response = JsonConverter.ToObject<FBFeedResponse>(result.Text);
			FBInviteRequest req = new FBInviteRequest();
			req.count = response.to.Count;
			UnityWebRequest.Instance.Post(req);
		}
		else
		{
			Debug.Log("Empty Response: ");
		}
		FB.Logout();
		PlayerPrefs.SetString("NotificationBind", "0");
	}

	/// <summary>
	/// The reward shown is count times FB_RETURN: 4 invites with a return of 5 shows 20.
	/// </summary>
	protected void HandleFBInvite(string jsonText)
	{
		FBInviteResponse response = JsonConverter.ToObject<FBInviteResponse>(jsonText);
		if (response.count > 0)
		{
			WarningSystem.Instance.ShowWarningMessage(m_FBSucessMsg.title.Name, string.Format(m_FBSucessMsg.content.Name, response.count * Define.FB_RETURN));
		}
	}
	#endregion

}
