/*
 * Popup that shows one clan member and offers actions on them. Apply fills the fields as a member
 * row does, then enables buttons from the viewer's leader rights and the target's rank. Each
 * membership change first shows a yes/no warning, and its confirm handler calls ClanDataManager
 * and hides the window. Adding a friend skips the warning.
 */
using UnityEngine;
using System.Collections.Generic;

public class MemberInfoWindow : MonoBehaviour
{
    public int Id;
    public BindAtlasLoader icon;
    public UILabel nameLabel;
    public UILabel loginTimeLabel;
    public SpriteNumberEx rank;
    public SpriteNumberEx dedication_week;
    public SpriteNumberEx dedication_total;
    public SetLabelString m_leader;
    public UISprite m_leaderSprite;
    public List<UIButton> m_btns;

    #region BTN
    public UIWarningMsg m_transferLeaderMsg;
    public UIWarningMsg m_transferSubLeaderMsg;
    public UIWarningMsg m_removeSubLeaderMsg;
    public UIWarningMsg m_kickMsg;
    #endregion
    void Start()
    {

    }

    void OnDestroy()
    {
        icon = null;
        nameLabel = null;
        loginTimeLabel = null;
        rank = null;
        dedication_total = null;
        dedication_week = null;
        m_leader = null;
        m_leaderSprite = null;
        m_btns.Clear(); m_btns = null;
    }

    #region public Function
    public void Apply(ClanMemberPacket a_packet)
    {
        Id = a_packet.id;
        nameLabel.text = a_packet.name;
        loginTimeLabel.text = a_packet.GetLastLoginText();
        rank.Number = a_packet.rank;
        dedication_week.Number = a_packet.dedication_week;
        dedication_total.Number = a_packet.dedication_total;

        // A negative template index clears the icon and logs a warning instead of loading a
        // portrait.
        if (a_packet.template >= 0)
        {
            PlayerTemplate template = DataManager.instance.GetStorage<PlayerTemplateStorage>().GetAt(a_packet.template);
            icon.LoadedBindAtlas(UICommon.generateCharAtlasByID(template.m_iconImage), template.m_iconImage.ToString());
        }
        else
        {
            Debug.LogWarning("Friend's Template is null");
            icon.ClearSprite();
        }

        // Index 0, 1 or 2 (master, sub-leader, other) selects matching entries in leaderSpriteName
        // and leaderName.
        if (ClanDataManager.Ins.IsMasterLeader(Id))
        {
            m_leaderSprite.spriteName = ClanDataManager.Ins.leaderSpriteName[0];
            m_leader.SetUp(ClanDataManager.Ins.leaderName[0]);
        }
        else if (ClanDataManager.Ins.IsSubLeader(Id))
        {
            m_leaderSprite.spriteName = ClanDataManager.Ins.leaderSpriteName[1];
            m_leader.SetUp(ClanDataManager.Ins.leaderName[1]);
        }
        else
        {
            m_leaderSprite.spriteName = ClanDataManager.Ins.leaderSpriteName[2];
            m_leader.SetUp(ClanDataManager.Ins.leaderName[2]);
        }

        // The parameterless calls check the viewer, and the Id calls check the target. Button 3
        // needs a leader viewer and a non-leader target, and m_btns needs five entries.
        m_btns[0].isEnabled = !FriendDataManager.Ins.IsRelatedFriend(Id);
        m_btns[1].isEnabled = ClanDataManager.Ins.IsMasterLeader();
        m_btns[2].isEnabled = ClanDataManager.Ins.IsMasterLeader();
        m_btns[3].isEnabled = ClanDataManager.Ins.IsLeader() && !ClanDataManager.Ins.IsLeader(Id);

        // A master viewing a sub-leader sees button 4 instead of button 2; otherwise button 2
        // shows and button 4 is hidden.
        if (ClanDataManager.Ins.IsMasterLeader() && ClanDataManager.Ins.IsSubLeader(Id))
        {
            m_btns[2].gameObject.SetActive(false);
            m_btns[4].gameObject.SetActive(true);
        }
        else
        {
            m_btns[2].gameObject.SetActive(true);
            m_btns[4].gameObject.SetActive(false);
        }
    }

    public void OnAddFriend()
    {
        FriendDataManager.Ins.InviteFriend(Id);
        SelfExit();
    }
    public void OnTransferLeader()
    {
        WarningSystem.Instance.ShowWarningMessageYesNo(m_transferLeaderMsg, OnTransferLeaderSure, null);
    }
    public void OnTransferLeaderSure()
    {
        // The request is sent and the window closes at once, without waiting for its result.
        ClanDataManager.Ins.Transfer(ClanTransferType.LEADER,Id);
        SelfExit();
    }
    public void OnTransferSubLeader()
    {
        // The warning text follows the target's current rank; the same confirm handler serves both
        // cases.
        if(ClanDataManager.Ins.IsSubLeader(Id))
            WarningSystem.Instance.ShowWarningMessageYesNo(m_removeSubLeaderMsg, OnTransferSubLeaderSure, null);
        else
            WarningSystem.Instance.ShowWarningMessageYesNo(m_transferSubLeaderMsg, OnTransferSubLeaderSure, null);
    }
    public void OnTransferSubLeaderSure()
    {
        // Rechecks the rank at confirm time: a sub-leader gets REMOVE and anyone else CHANGE.
        ClanDataManager.Ins.Transfer(ClanDataManager.Ins.IsSubLeader(Id) ? ClanTransferType.REMOVE : ClanTransferType.CHANGE, Id);
        SelfExit();
    }
    public void OnKick()
    {
        WarningSystem.Instance.ShowWarningMessageYesNo(m_kickMsg, OnKickSure, null);
    }
    public void OnKickSure()
    {
        ClanDataManager.Ins.Kick(Id);
        SelfExit();
    }

    #endregion

    /// <summary>
    /// Only deactivates the window, so it can be shown again after the next Apply refills it.
    /// </summary>
    public void SelfExit()
    {
        gameObject.SetActive(false);
    }
}
