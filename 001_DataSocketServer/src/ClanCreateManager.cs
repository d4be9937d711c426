/*
 * Drives the clan join panel: a form for creating a clan, lists of public guilds, and search,
 * recommend and password-join actions. The guild lists are split into ones the player has not
 * applied to and ones already applied to. Start subscribes to clan and profile data events and
 * fills the panel at once, each data event rebuilds the lists through UpdateList, and OnDestroy
 * removes every subscription. Requests go through ClanDataManager, and the create button is
 * re-evaluated whenever costs, the invite type or the input text change. The chosen invite type
 * and the guild awaiting a password are kept in fields between calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ClanCreateManager : ReuseListBoard<ClanGuildView, ClanPublicGuildPacket>
{

    /// <summary>
    /// One sub-panel per tab; CustomTab shows only the selected one.
    /// </summary>
    public List<GameObject> m_subPanels;
    /// <summary>
    /// Empty-list placeholders, indexed like ReuseViews; only entries 1 and 2 are used here.
    /// </summary>
    public List<GameObject> m_noPanels;

    public List<SpriteNumberEx> createCondition;
    public UILabel createName;
    public UILabel createInfo;
    public SetLabelString createInvite;
    public UIInput m_passwordInput;
    private ClanInviteType m_curInviteType;

    public UIButton createBtn;
    public GameObject m_createMask;

    public List<UIButton> searchBtn;

    public GameObject m_inputPasswordWindow;

    public GameObject[] m_searchTitles;

    /// <summary>
    /// Guild id kept while the password window is open, so OnFinishPassword knows where to apply.
    /// </summary>
    private int m_curJoinId;
    private int m_curGuildId;

    public UIWarningMsg m_createSureMsg;
    public UIWarningMsg m_applyFullMsg;
    public UIWarningMsg m_reApplyCoolDownMsg;

    public void Start()
    {
        // Init runs first because the loop below uses ReuseViews, Tips and TagCount.
        Init();

        EventDelegate.Add(ClanDataManager.Ins.onQueryPublicGuild, OnQueryPublicGuild);
        EventDelegate.Add(ClanDataManager.Ins.onQuerySelfMember, OnQuerySelfMember);

        EventDelegate.Add(UserProfileManager.Ins.onSyncParam, OnSyncParam);

        for(int i=0;i<TagCount;++i)
        {
            // The handler is added only when none is attached, so starting again does not
            // subscribe twice.
            if(ReuseViews[i].mAcceptEvent == null)
                    ReuseViews[i].mAcceptEvent += OnAccept;
            Tips[i].SetActive(false);
        }

        Tab("0");

        // Search stays disabled until OnSearchValied sees valid input.
        searchBtn.ForEach((content) => { content.isEnabled = false; });

        // Both refreshes run once here so the panel shows current data without waiting for an
        // event.
        OnSyncParam();
        OnQueryPublicGuild();
    }

    public override void OnDestroy()
    {
        EventDelegate.Remove(ClanDataManager.Ins.onQueryPublicGuild, OnQueryPublicGuild);
        EventDelegate.Remove(ClanDataManager.Ins.onQuerySelfMember, OnQuerySelfMember);

        EventDelegate.Remove(UserProfileManager.Ins.onSyncParam, OnSyncParam);

        // Also bounded by ReuseViews.Count, in case there are fewer views than tabs.
        for (int i = 0; i < TagCount && i < ReuseViews.Count; ++i)
            ReuseViews[i].mAcceptEvent -= OnAccept;

        m_subPanels.Clear();
        m_subPanels = null;
        m_noPanels.Clear();
        m_noPanels = null;
        createCondition.Clear();
        createCondition = null;
        createName = null;
        createInfo = null;
        createInvite = null;
        m_passwordInput = null;
        createBtn = null;
        m_createMask = null;
        searchBtn = null;
        m_inputPasswordWindow = null;
        m_searchTitles = null;

        base.OnDestroy();
    }

    public void OnEnable()
    {
        OnEnterPanel();
    }

    public void OnEnterPanel()
    {

    }

    public override void CustomTab(int a_index)
    {
        for(int i=0; i<m_subPanels.Count; ++i)
            m_subPanels[i].SetActive(i == a_index);
    }

    public void OnQuerySelfMember()
    {
        UpdateList();
    }

    public void OnQueryPublicGuild()
    {
        UpdateList();
    }

    private void UpdateList()
    {
        // While the player has pending applications, view 1 gets the guilds not applied to and
        // view 2 those applied to. Otherwise view 1 gets all guilds and view 2 is emptied.
        if (ClanDataManager.Ins.IsInApply())
        {
            List<ClanPublicGuildPacket> normal = ClanDataManager.Ins.GetPublicGuild().FindAll((content) => { return !ClanDataManager.Ins.Data.guild_apply.Contains(content.id); });
            ReuseViews[1].Apply(normal);
            ReuseViews[1].OnEnable();
            List<ClanPublicGuildPacket> apply = ClanDataManager.Ins.GetPublicGuild().FindAll((content) => { return ClanDataManager.Ins.Data.guild_apply.Contains(content.id); });
            ReuseViews[2].Apply(apply);
            ReuseViews[2].OnEnable();
        }
        else
        {
            ReuseViews[1].Apply(ClanDataManager.Ins.GetPublicGuild());
            ReuseViews[1].OnEnable();
            ReuseViews[2].Apply(new List<ClanPublicGuildPacket>());
            ReuseViews[2].OnEnable();
        }
        // A placeholder shows whenever its list ends up empty.
        m_noPanels[1].SetActive(ReuseViews[1].Count == 0);
        m_noPanels[2].SetActive(ReuseViews[2].Count == 0);
    }

    public void OnSyncParam()
    {
        createCondition[0].Number = DataManager.Config.ClanCreateNeedLevel;
        createCondition[1].Number = DataManager.Config.ClanCreateCost[0].m_value;
        createCondition[2].Number = DataManager.Config.ClanCreateCost[1].m_value;

        // The requirements may have changed, so the create button is re-evaluated.
        IsFitConditionAndUpdateBtns();
    }

    public void OnCreateClan()
    {
        WarningSystem.Instance.ShowWarningMessageYesNo(m_createSureMsg.title.Name, string.Format(m_createSureMsg.content.Name, createName.text), m_createSureMsg.sub_content.Name, OnCreateClanSure);
    }

    private void OnCreateClanSure()
    {
        ClanDataManager.Ins.CreateGuild(createName.text, m_curInviteType, createInfo.text, m_passwordInput.label.text);
    }

    private bool IsFitConditionAndUpdateBtns()
    {
        // Level and both costs are each checked and shown red when not met. The mask covers the
        // form only for these, while the button also needs a name, a description and, for password
        // clans, a password.
        bool result = true;
        result = result && createCondition[0].Number <= UserProfileManager.Ins.Rank;
        createCondition[0].Color = (createCondition[0].Number <= UserProfileManager.Ins.Rank) ? Color.white : Color.red;
        result = result && createCondition[1].Number <= UserProfileManager.Ins.GetCoin(DataManager.Config.ClanCreateCost[0].m_coinType);
        createCondition[1].Color = (createCondition[1].Number <= UserProfileManager.Ins.GetCoin(DataManager.Config.ClanCreateCost[0].m_coinType)) ? Color.white : Color.red;
        result = result && createCondition[2].Number <= UserProfileManager.Ins.GetCoin(DataManager.Config.ClanCreateCost[1].m_coinType);
        createCondition[2].Color = (createCondition[2].Number <= UserProfileManager.Ins.GetCoin(DataManager.Config.ClanCreateCost[1].m_coinType)) ? Color.white : Color.red;

        m_createMask.SetActive(!result);

        // The mask is set before the text checks, so empty fields disable the button without
        // showing the mask.
        result = result && createName.text != string.Empty;
        result = result && createInfo.text != string.Empty;
        if(m_curInviteType == ClanInviteType.PASSWORD)
        {
            result = result && m_passwordInput.value != string.Empty;
        }
        createBtn.isEnabled = result;
        return result;
    }

    public void OnSubmitInput()
    {
        IsFitConditionAndUpdateBtns();
    }

    public void OnClickCreateInviteRight()
    {
        int enumCount = Enum.GetNames(typeof(ClanInviteType)).Length;
        // Adding enumCount before the modulo keeps the index non-negative and wraps both ways.
        // With 4 types, left from 0 gives (0+4-1)%4 = 3 and right from 3 gives (3+4+1)%4 = 0. This
        // relies on the enum values running from 0 to count-1.
        m_curInviteType = (ClanInviteType)(((int)m_curInviteType + enumCount + 1) % enumCount);

        UpdateInviteType();
        IsFitConditionAndUpdateBtns();
    }

    public void OnClickCreateInviteLeft()
    {
        int enumCount = Enum.GetNames(typeof(ClanInviteType)).Length;
        m_curInviteType = (ClanInviteType)(((int)m_curInviteType + enumCount - 1) % enumCount);

        UpdateInviteType();
        IsFitConditionAndUpdateBtns();
    }

    private void UpdateInviteType()
    {
        createInvite.SetUp(ClanDataManager.Ins.inviteName[(int)m_curInviteType]);

        // The password is cleared on every type change, and the input is shown only for password
        // clans.
        m_passwordInput.label.text = string.Empty;
        m_passwordInput.value = string.Empty;
        m_passwordInput.gameObject.SetActive(m_curInviteType == ClanInviteType.PASSWORD);

    }

    private void OnAccept(int a_id, ClanInviteType a_type)
    {
        // Accepting a guild the player has already applied to, while in apply status, cancels that
        // application instead.
        if (ClanDataManager.Ins.Data.guild_apply.Count > 0 && 
            ClanDataManager.Ins.Data.status == ClanMemberStatus.INAPPLY && 
            ClanDataManager.Ins.Data.guild_apply.Contains(a_id))
        {
            ClanDataManager.Ins.CancelApplyGuild(a_id);
        }       
        else if((TempDataManager.Ins.Now - ClanDataManager.Ins.Data.leave_date).TotalSeconds < DataManager.Config.ClanReapplySeconds)
        {
            WarningSystem.Instance.ShowWarningMessage(m_reApplyCoolDownMsg);
        }
        else
        {
            switch (a_type)
            {
                case ClanInviteType.FREE:
                    ClanDataManager.Ins.ApplyGuild(a_id, string.Empty);
                    break;
                case ClanInviteType.VERIFY:
                    // Verified guilds also require the number of pending applications to be below
                    // ClanMaxApply.
                    if(ClanDataManager.Ins.Data.guild_apply.Count >= DataManager.Config.ClanMaxApply)
                    {
                        WarningSystem.Instance.ShowWarningMessage(m_applyFullMsg);
                        return;
                    }
                    ClanDataManager.Ins.ApplyGuild(a_id, string.Empty);
                    break;
                case ClanInviteType.PASSWORD:
                    // Password guilds wait for OnFinishPassword to send the application with the
                    // typed password.
                    m_curJoinId = a_id;
                    m_inputPasswordWindow.SetActive(true);
                    break;
                case ClanInviteType.CLOSE:
                    {
                    }
                    break;
                default:
                    { }
                    break;
            }
        }
    }

    public void OnFinishPassword(string a_password)
    {
        // An empty password leaves the window open and sends nothing.
        if(a_password != string.Empty)
        {
            m_inputPasswordWindow.SetActive(false);
            ClanDataManager.Ins.ApplyGuild(m_curJoinId, a_password);
        }
    }

    public void OnCancelFinishPassword()
    {
        m_inputPasswordWindow.SetActive(false);
    }

    public void OnRecommand()
    {
        // Title 1 is shown for recommended results and title 0 for search results.
        m_searchTitles[0].SetActive(false);
        m_searchTitles[1].SetActive(true);
        ClanDataManager.Ins.AskRecommandGuilds();
    }

    public void OnSearchValied(string a_str)
    {
        // Search is enabled only when exactly 9 characters have been typed.
        searchBtn.ForEach((content) => { content.isEnabled = a_str.Length == 9; });
    }

    public void OnSearchByGuild(string a_str)
    {
        m_searchTitles[0].SetActive(true);
        m_searchTitles[1].SetActive(false);
        // Passing true searches by guild id; OnSearchByPlayer passes false to search by player id.
        ClanDataManager.Ins.SearchGuild(true, Convert.ToInt32(a_str));
    }

    public void OnSearchByPlayer(string a_str)
    {
        m_searchTitles[0].SetActive(true);
        m_searchTitles[1].SetActive(false);
        ClanDataManager.Ins.SearchGuild(false, Convert.ToInt32(a_str));
    }
}
