/*
 * Drives the clan hall screen's tabbed panels. Tab 1 lists current members and tab 3 lists
 * applicants, each through a reusable list view from the base board. Start subscribes to
 * ClanDataManager's query events for guild info, members, the player's own member record and
 * applicants, then calls every handler once so the screen fills without waiting for an event.
 * OnQueryInfo remembers the last leader, sub-leader list and permission, so a later guild update
 * can trigger member or self refreshes. Edits, invite changes, level-up, leaving and leader
 * replacement go to ClanDataManager; the last three go only after a WarningSystem yes/no
 * confirmation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ClanHallManager : ReuseListBoard<ClanMemberView, ClanMemberPacket>
{
    /// <summary>
    /// -1 until the first OnQueryInfo. m_bFirstQueried keeps that first call from comparing against
    /// these initial values.
    /// </summary>
    int m_oldLeader = -1;

    public MemberInfoWindow m_memberInfoWindow;

    public List<GameObject> m_subPanels;
    public List<GameObject> m_noPanels;

    public SpriteNumberEx m_curMember;
    public SpriteNumberEx m_maxMember;

    public List<UIButton> m_infoEditButton;
    public List<UIInput> m_infoInput;

    public UIInput m_passwordInput;
    public List<UIButton> m_changeInviteBtn;
    public UIButton m_changeInviteSureBtn;

    public SetLabelString m_curInviteLabel;
    public UILabel m_createDateLabel;

    ClanInviteType m_curInviteType;

    public UIButton m_leaveBtn;
    public SetLabelString m_leader;
    public UISprite m_leaderSprite;
    public List<SpriteNumberEx> m_dedication;
    public UIButton m_replaceBtn;

    public UIButton m_lvupBtn;
    public List<SpriteNumberEx> m_lvupLevel;
    public List<SpriteNumberEx> m_lvupMemberMax;
    public List<SpriteNumberEx> m_lvupMissionMax;
    public List<SpriteNumberEx> m_lvupRouletteMax;
    public SpriteNumberEx m_lvupShopLimit;

    public SpriteNumberEx m_lvupCost;
    public TweenColor m_lvupCostTween;

    public List<GameObject> m_lvupCloseAtFull;
    public List<GameObject> m_lvupOpenAtFull;
    public GameObject m_lvupMoveAtFull;

    public UIWarningMsg m_leaveMsg;
    public UIWarningMsg m_replaceMsg;
    public UIWarningMsg m_lvupSureMsg;

    /// <summary>
    /// Compared with != in OnQueryInfo, which for List&lt;int&gt; is reference equality. A new list
    /// instance counts as a change even with equal contents.
    /// </summary>
    List<int> m_oldSub;
    ClanMemberPermission m_oldPermission;
    bool m_bFirstQueried = false;

    // Use this for initialization
    public void Start()
    {
        Init();

        EventDelegate.Add(ClanDataManager.Ins.onQueryGuild, OnQueryInfo);
        EventDelegate.Add(ClanDataManager.Ins.onQueryMember, OnQueryMember);
        EventDelegate.Add(ClanDataManager.Ins.onQuerySelfMember, OnQuerySelfMember);
        EventDelegate.Add(ClanDataManager.Ins.onQueryApplyMember, OnQueryApplyMember);

        for (int i = 0; i < TagCount; i++)
        {
            // A handler is attached only while the view's event is null, so a view that already
            // has a subscriber does not get these added on top.
            if (ReuseViews[i].mAcceptEvent == null)
            {
                ReuseViews[i].mAcceptEvent += OnAcceptApply;
            }
            if (ReuseViews[i].mRejectEvent == null)
            {
                ReuseViews[i].mRejectEvent += OnRejectApply;
            }
            Tips[i].SetActive(false);
        }
        // Opens tab 0 before the first data pass below.
        Tab("0");

        // Direct calls fill the screen from data ClanDataManager already holds.
        OnQueryInfo();
        OnQueryMember();
        OnQuerySelfMember();
        OnQueryApplyMember();
    }

    /// <summary>
    /// 解除使用的資源
    /// </summary>
    public override void OnDestroy()
    {
        EventDelegate.Remove(ClanDataManager.Ins.onQueryGuild, OnQueryInfo);
        EventDelegate.Remove(ClanDataManager.Ins.onQueryMember, OnQueryMember);
        EventDelegate.Remove(ClanDataManager.Ins.onQuerySelfMember, OnQuerySelfMember);
        EventDelegate.Remove(ClanDataManager.Ins.onQueryApplyMember, OnQueryApplyMember);

        // Also bounded by ReuseViews.Count, so teardown does not index past the views that exist.
        for (int i = 0; i < TagCount && i < ReuseViews.Count; i++)
        {
            ReuseViews[i].mAcceptEvent -= OnAcceptApply;
            ReuseViews[i].mRejectEvent -= OnRejectApply;
        }

        m_memberInfoWindow = null;

        m_subPanels.Clear(); m_subPanels = null;
        m_noPanels.Clear(); m_noPanels = null;

        m_curMember = null;
        m_maxMember = null;

        m_infoEditButton.Clear(); m_infoEditButton = null;
        m_infoInput.Clear(); m_infoInput = null;

        m_passwordInput = null;
        m_changeInviteBtn.Clear(); m_changeInviteBtn = null;
        m_changeInviteSureBtn = null;

        m_curInviteLabel = null;

        m_createDateLabel = null;

        m_lvupBtn = null;
        m_lvupLevel.Clear(); m_lvupLevel = null;
        m_lvupMemberMax.Clear(); m_lvupMemberMax = null;
        m_lvupMissionMax.Clear(); m_lvupMissionMax = null;
        m_lvupRouletteMax.Clear(); m_lvupRouletteMax = null;
        m_lvupShopLimit = null;
        m_lvupCost = null;
        m_lvupCostTween = null;
        m_lvupCloseAtFull.Clear(); m_lvupCloseAtFull = null;
        m_lvupOpenAtFull.Clear(); m_lvupOpenAtFull = null;
        m_lvupMoveAtFull = null;

        m_leaveBtn = null;
        m_replaceBtn = null;
        m_leader = null;
        m_leaderSprite = null;
        m_dedication.Clear();
        m_dedication = null;

        m_leaveMsg = null;
        m_replaceMsg = null;
        m_lvupSureMsg = null;

        // Base cleanup runs last, after this class has detached its handlers from the views.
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
        // Only the two list tabs show the sort control. Tab 1 places it at y -185 and tab 3 at the
        // origin, and the current sort index is reapplied.
        if (a_index == 1 || a_index == 3)
        {
            m_sortAnimator.gameObject.SetActive(true);
            m_sortAnimator.transform.localPosition = (a_index == 1) ? new Vector3(0, -185, 0) : Vector3.zero;
            SortIndex(m_curSortIndex, true);
        }
        else
        {
            m_sortAnimator.gameObject.SetActive(false);
        }

        // Only the sub-panel whose index matches the tab stays active; an index outside the list
        // hides them all.
        for (int j = 0; j < m_subPanels.Count; j++)
        {
            m_subPanels[j].SetActive(j == a_index);
        }

        // Reloads the info texts and invite type from data on every tab switch, so an unconfirmed
        // invite choice is reset.
        UpdateSomeInfo();
    }

    public void OnQueryInfo()
    {
        m_createDateLabel.text = ClanDataManager.Ins.Data.createDate.Date.ToShortDateString();
        m_curMember.Number = ClanDataManager.Ins.Data.count;
        m_maxMember.Number = Formula.MaxMemberByGuildRank(ClanDataManager.Ins.Data.level);
        UpdateSomeInfo();
        UpdateLevelUpInfo();
        // After the first call, a change of leader or sub-leader list refreshes the member list,
        // and a permission change refreshes the self view.
        if(m_bFirstQueried)
        {
            if (m_oldLeader != ClanDataManager.Ins.Data.leader ||
            m_oldSub != ClanDataManager.Ins.Data.sub_leaders)
            {
                OnQueryMember();
            }
            if (m_oldPermission != ClanDataManager.Ins.Data.permission)
            {
                OnQuerySelfMember();
            }
        }
        // The snapshot is taken after the comparisons, so the next call compares against this
        // update.
        m_oldLeader = ClanDataManager.Ins.Data.leader;
        m_oldSub = ClanDataManager.Ins.Data.sub_leaders;
        m_oldPermission = ClanDataManager.Ins.Data.permission;
        m_bFirstQueried = true;
        // Reads the member list, so the replace button can only appear once members are loaded.
        UpdateReplaceBtn();
    }

    public void OnQuerySelfMember()
    {
        // Index 0 holds the weekly dedication and index 1 the total.
        m_dedication[0].Number = ClanDataManager.Ins.Data.dedication_week;
        m_dedication[1].Number = ClanDataManager.Ins.Data.dedication_total;

        if (ClanDataManager.Ins.IsLeader())
        {
            // Leaders get editable info, a visible password field, the invite controls and the
            // applicant tab.
            m_infoEditButton.ForEach(content => { content.isEnabled = true; });

            m_passwordInput.inputType = UIInput.InputType.Standard;

            m_changeInviteBtn.ForEach(content => { content.isEnabled = true; });
            m_changeInviteSureBtn.isEnabled = true;

            m_infoInput.ForEach(content => { content.collider2D.enabled = true; });

            TabBtns[3].isEnabled = true;

            if(ClanDataManager.Ins.IsMasterLeader())
            {
                // The master leader can leave only when the guild has at most one member. Entries
                // 0, 1 and 2 of leaderName and leaderSpriteName are master leader, other leader
                // and regular member.
                m_leaveBtn.isEnabled = ClanDataManager.Ins.Data.count <= 1;
                m_leader.SetUp(ClanDataManager.Ins.leaderName[0]);
                m_leaderSprite.spriteName = ClanDataManager.Ins.leaderSpriteName[0];
            }
            else
            {
                m_leaveBtn.isEnabled = true;
                m_leader.SetUp(ClanDataManager.Ins.leaderName[1]);
                m_leaderSprite.spriteName = ClanDataManager.Ins.leaderSpriteName[1];
            }
        }
        else
        {
            // Non-leaders lose both the UIInput components and their colliders. The password field
            // is masked, and the applicant tab is disabled.
            m_infoInput.ForEach(content => { content.enabled = false; });

            m_passwordInput.inputType = UIInput.InputType.Password;

            m_leader.SetUp(ClanDataManager.Ins.leaderName[2]);
            m_leaderSprite.spriteName = ClanDataManager.Ins.leaderSpriteName[2];

            m_changeInviteBtn.ForEach(content => { content.isEnabled = false; });
            m_changeInviteSureBtn.isEnabled = false;

            m_infoEditButton.ForEach(content => { content.isEnabled = false; });

            m_infoInput.ForEach(content => { content.collider2D.enabled = false; });

            m_leaveBtn.isEnabled = true;

            TabBtns[3].isEnabled = false;
        }
    }

    public void OnQueryMember()
    {
        // GetMember(false) returns current members and GetMember(true) returns applicants.
        List<ClanMemberPacket> fills = ClanDataManager.Ins.GetMember(false);
        ReuseViews[1].Apply(fills);
        ReuseViews[1].OnEnable();
        // The empty-list panel shows only when the view holds no rows.
        m_noPanels[1].SetActive(ReuseViews[1].Count == 0);
    }

    public void OnQueryApplyMember()
    {
        List<ClanMemberPacket> fills = ClanDataManager.Ins.GetMember(true);
        ReuseViews[3].Apply(fills);
        ReuseViews[3].OnEnable();
        // The tab 3 tip shows whenever there is at least one applicant.
        Tips[3].SetActive(ReuseViews[3].Count > 0);
        m_noPanels[3].SetActive(ReuseViews[3].Count == 0);
    }

    public void OnStartEditInfo_Out()
    {
    }

    public void OnStartEditInfo_In()
    {
    }

    public void OnFinishInfoEdit_Out()
    {
        // m_infoInput index 1 is the outer info and index 0 the inner; both read the label text,
        // not the input value.
        ClanDataManager.Ins.ChangeGuildSetting(ClanSettingType.INFO_OUT, m_infoInput[1].label.text, string.Empty);
    }

    public void OnFinishInfoEdit_In()
    {
        ClanDataManager.Ins.ChangeGuildSetting(ClanSettingType.INFO_IN, m_infoInput[0].label.text, string.Empty);
    }

    public void OnChangeInvite_Right()
    {
        int maxCount = System.Enum.GetNames(typeof(ClanInviteType)).Length;
        // Cycles through the enum by its count of names, which assumes values run 0 to n-1. With 3
        // names: right from 2 gives (2+3+1)%3 = 0, left from 0 gives (0+3-1)%3 = 2; adding
        // maxCount keeps the left step non-negative.
        m_curInviteType = (ClanInviteType)(((int)m_curInviteType + maxCount + 1) % maxCount);
        UpdateInviteType();
    }

    public void OnChangeInvite_Left()
    {
        int maxCount = System.Enum.GetNames(typeof(ClanInviteType)).Length;
        m_curInviteType = (ClanInviteType)(((int)m_curInviteType + maxCount - 1) % maxCount);
        UpdateInviteType();
    }

    void UpdateInviteType()
    {
        m_curInviteLabel.SetUp(ClanDataManager.Ins.inviteName[(int)m_curInviteType]);
        // Only leaders see the password field on PASSWORD, filled from stored data, with the sure
        // button gated on non-empty text. For non-leaders the field is cleared and hidden and the
        // sure button keeps its earlier state.
        if (m_curInviteType == ClanInviteType.PASSWORD)
        {
            if (ClanDataManager.Ins.IsLeader())
            {
                m_passwordInput.gameObject.SetActive(true);
                m_passwordInput.label.text = ClanDataManager.Ins.Data.password.ToString();
                m_changeInviteSureBtn.isEnabled = m_passwordInput.label.text != string.Empty;
            }
            else
            {
                m_passwordInput.gameObject.SetActive(false);
                m_passwordInput.label.text = string.Empty;
                m_passwordInput.value = string.Empty;
            }
        }
        else
        {
            m_passwordInput.label.text = string.Empty;
            m_passwordInput.value = string.Empty;
            m_passwordInput.gameObject.SetActive(false);
            // Other invite types clear and hide the password field and let only leaders confirm.
            m_changeInviteSureBtn.isEnabled = ClanDataManager.Ins.IsLeader();
        }
    }

    void UpdateSomeInfo()
    {
        m_infoInput[0].label.text = ClanDataManager.Ins.Data.info_in;
        m_infoInput[1].label.text = ClanDataManager.Ins.Data.info_out;
        m_curInviteType = ClanDataManager.Ins.Data.invite_type;
        UpdateInviteType();
    }

    public void OnValidPasswordInput()
    {
        // Live check while typing, using the input value rather than the label text the other
        // checks read.
        m_changeInviteSureBtn.isEnabled = m_passwordInput.value != string.Empty;
    }

    public void OnChangeInvite_Sure()
    {
        // Stops a PASSWORD setting from being sent without a password.
        if (m_curInviteType == ClanInviteType.PASSWORD && m_passwordInput.label.text == string.Empty)
        {
            return;
        }
        // The invite type is sent as its integer text, with the password label text as the extra
        // argument.
        ClanDataManager.Ins.ChangeGuildSetting(ClanSettingType.INVITE, ((int)m_curInviteType).ToString(), m_passwordInput.label.text);
    }

    public void OnLevelUp()
    {
        WarningSystem.Instance.ShowWarningMessageYesNo(m_lvupSureMsg, OnLevelUpSure, null);
    }

    public void OnLevelUpSure()
    {
        ClanDataManager.Ins.LevelUpBuild(ClanLevelUpType.HALL);
    }
    
    void UpdateLevelUpInfo()
    {
        // True when below the maximum level and money reaches ClanLevelGap for the current level.
        // Example: level 2, gap 5000 and money 5000 passes, while money 4999 does not.
        bool isNeedLv = ClanDataManager.Ins.Data.level < DataManager.Config.ClanMaxLevel && !(ClanDataManager.Ins.Data.money < DataManager.Config.ClanLevelGap[ClanDataManager.Ins.Data.level]);
        m_lvupBtn.isEnabled = ClanDataManager.Ins.IsLeader() && isNeedLv;
        m_lvupLevel[0].Number = ClanDataManager.Ins.Data.level + 1;
        // The next level is clamped to the displayed maximum. At max level both numbers match and
        // show white; otherwise the next one is green.
        m_lvupLevel[1].Number = Mathf.Min(DataManager.Config.ClanMaxLevel + 1, ClanDataManager.Ins.Data.level + 1 + 1);
        m_lvupLevel[1].Color = m_lvupLevel[0].Number == m_lvupLevel[1].Number ? Color.white : Color.green;

        // The displayed levels are one-based, so 1 is subtracted before each formula.
        m_lvupMemberMax[0].Number = Formula.MaxMemberByGuildRank(m_lvupLevel[0].Number - 1);
        m_lvupMemberMax[1].Number = Formula.MaxMemberByGuildRank(m_lvupLevel[1].Number - 1);
        m_lvupMemberMax[1].Color = m_lvupMemberMax[0].Number == m_lvupMemberMax[1].Number ? Color.white : Color.green;

        m_lvupMissionMax[0].Number = Formula.ClanBuildTimesByGuildRank(m_lvupLevel[0].Number - 1, ClanBuildType.MISSION);
        m_lvupMissionMax[1].Number = Formula.ClanBuildTimesByGuildRank(m_lvupLevel[1].Number - 1, ClanBuildType.MISSION);
        m_lvupMissionMax[1].Color = m_lvupMissionMax[0].Number == m_lvupMissionMax[1].Number ? Color.white : Color.green;

        m_lvupRouletteMax[0].Number = Formula.ClanBuildTimesByGuildRank(m_lvupLevel[0].Number - 1, ClanBuildType.ROULETTE);
        m_lvupRouletteMax[1].Number = Formula.ClanBuildTimesByGuildRank(m_lvupLevel[1].Number - 1, ClanBuildType.ROULETTE);
        m_lvupRouletteMax[1].Color = m_lvupRouletteMax[0].Number == m_lvupRouletteMax[1].Number ? Color.white : Color.green;

        m_lvupShopLimit.Number = m_lvupLevel[1].Number;

        // Cost shows 0 at max level. Below it, the tween runs only when money falls short, and its
        // color resets to white each time.
        m_lvupCost.Number = ClanDataManager.Ins.Data.level < DataManager.Config.ClanMaxLevel ? DataManager.Config.ClanLevelGap[ClanDataManager.Ins.Data.level] : 0;
        m_lvupCostTween.enabled = ClanDataManager.Ins.Data.level < DataManager.Config.ClanMaxLevel ? !isNeedLv : false;
        m_lvupCostTween.value = Color.white;

        // At max level the upgrade-only objects hide, the full-level ones show and the shared
        // object moves from x -30 to x 20.
        if(ClanDataManager.Ins.Data.level >= DataManager.Config.ClanMaxLevel)
        {
            m_lvupCloseAtFull.ForEach(content => { content.SetActive(false); });
            m_lvupOpenAtFull.ForEach(content => { content.SetActive(true); });
            m_lvupMoveAtFull.transform.localPosition = new Vector3(20, 0, 0);
        }
        else
        {
            m_lvupCloseAtFull.ForEach(content => { content.SetActive(true); });
            m_lvupOpenAtFull.ForEach(content => { content.SetActive(false); });
            m_lvupMoveAtFull.transform.localPosition = new Vector3(-30, 0, 0);
        }
    }

    void OnAcceptApply(int a_id)
    {
        // OnAcceptApply serves both list views. An id already among members opens the info window
        // instead of sending a verification; otherwise the applicant is accepted.
        if(ClanDataManager.Ins.GetMember(false).Exists(content => content.id == a_id))
        {
            m_memberInfoWindow.Apply(ClanDataManager.Ins.GetMember(false).Find(content => content.id == a_id));
            m_memberInfoWindow.gameObject.SetActive(true);
        }
        else
        {
            ClanDataManager.Ins.VerifyGuildMember(true, a_id);
        }
    }

    void OnRejectApply(int a_id)
    {
        ClanDataManager.Ins.VerifyGuildMember(false, a_id);
    }

    void UpdateReplaceBtn()
    {
        if(ClanDataManager.Ins.GetMember(false).Exists(content => content.id == ClanDataManager.Ins.Data.leader)){
            ClanMemberPacket leader = ClanDataManager.Ins.GetMember(false).Find(content => content.id == ClanDataManager.Ins.Data.leader);
            // Shown when the leader's last login is at least ClanReplaceDays whole days ago.
            // TimeSpan.Days truncates, so 6 days 23 hours counts as 6. Hidden if the leader is not
            // in the member list.
            m_replaceBtn.gameObject.SetActive((TempDataManager.Ins.Now - leader.LastLoginDate).Days >= DataManager.Config.ClanReplaceDays);
        }
        else
        {
            m_replaceBtn.gameObject.SetActive(false);
        }
    }

    public void CloseWindow()
    {
        m_memberInfoWindow.gameObject.SetActive(false);
    }

    public void OnLeave()
    {
        WarningSystem.Instance.ShowWarningMessageYesNo(m_leaveMsg, OnLeaveSure, null);
    }

    void OnLeaveSure()
    {
        ClanDataManager.Ins.LeaveGuild();
    }

    public void OnReplace()
    {
        WarningSystem.Instance.ShowWarningMessageYesNo(m_replaceMsg, OnReplaceSure, null);
    }

    void OnReplaceSure()
    {
        ClanDataManager.Ins.Replace();
    }
}
