/*
 * Shows one public guild entry in a reusable list. CustomApply copies the packet into labels,
 * number sprites and the leader icon, then picks the action button's label and sprite. That choice
 * depends first on whether the player already applied to this guild, then on the guild's invite
 * type. OnAccept hands the stored guild id and invite type to the owning ClanGuildView.
 */
using UnityEngine;

public class ClanGuildUnit : ReuseListUnit<ClanGuildView, ClanPublicGuildPacket>
{
    /// <summary>
    /// Id and m_inviteType keep the last applied packet's values, so OnAccept reports the guild
    /// this row currently shows.
    /// </summary>
    int Id;
    ClanInviteType m_inviteType;

    public BindAtlasLoader icon;
    public UILabel GuildName;
    public UILabel LeaderName;
    public SpriteNumberEx Level;
    public SpriteNumberEx count;
    public SpriteNumberEx max;
    public SetLabelString inviteTypeLabel;
    public UILabel lastSync;
    public UILabel createDate;
    public UILabel infoOut;

    public SetLabelString btnLabel;
    public UISprite btnSprite;

    /// <summary>
    /// btnName and btnSpriteName are indexed in parallel with indices 0 to 2, so each needs at
    /// least three entries.
    /// </summary>
    public DesNameColor[] btnName;
    public string[] btnSpriteName;

    void Start()
    {
        Init();
    }

    /// <summary>
    /// 解除使用資源
    /// </summary>
    void OnDestroy()
    {
        icon = null;
        btnName = null;

        GuildName = null;
        LeaderName = null;
        Level = null;
        count = null;
        max = null;

        inviteTypeLabel = null;
        lastSync = null;
        createDate = null;
        btnLabel = null;

        btnSpriteName = null;

        btnSprite = null;
    }
    
    protected override void CustomApply(int a_index, ClanPublicGuildPacket a_packet, ClanGuildView a_control)
    {
        // The overload taking the view ignores it and fills the row from the packet alone.
        CustomApply(a_index, a_packet);
    }
    

    protected override void CustomApply(int a_index, ClanPublicGuildPacket a_packet)
    {
        Id = a_packet.id;
        m_inviteType = a_packet.invite_type;
        GuildName.text = a_packet.name;
        LeaderName.text = a_packet.leader_name;
        // The packet level is zero-based for display: level 0 shows as 1, while
        // MaxMemberByGuildRank below takes the raw level.
        Level.Number = a_packet.level + 1;
        count.Number = a_packet.count;
        max.Number = Formula.MaxMemberByGuildRank(a_packet.level);
        inviteTypeLabel.SetUp(ClanDataManager.Ins.inviteName[(int)m_inviteType]);
        lastSync.text = a_packet.GetLastSyncText();
        createDate.text = a_packet.CreateDate.ToShortDateString();
        // leader_icon is used as the index into the player template storage; that template's
        // m_iconImage gives both the atlas and the sprite name.
        PlayerTemplate player = DataManager.instance.GetStorage<PlayerTemplateStorage>().GetAt(a_packet.leader_icon);
        icon.LoadedBindAtlas(UICommon.generateCharAtlasByID(player.m_iconImage), player.m_iconImage.ToString());
        infoOut.text = a_packet.info;
        // A pending application to this guild takes precedence over the invite type and shows
        // entry 2.
        if (ClanDataManager.Ins.Data.status == ClanMemberStatus.INAPPLY && ClanDataManager.Ins.Data.guild_apply.Contains(Id))
        {
            btnLabel.SetUp(btnName[2]);
            btnLabel.gameObject.SetActive(true);
            btnSprite.spriteName = btnSpriteName[2];
        }
        else
        {
            // FREE and PASSWORD share entry 1 and VERIFY uses entry 0. Any other value hides the
            // label but still sets sprite 0.
            switch (m_inviteType)
            {
                case ClanInviteType.FREE: btnLabel.SetUp(btnName[1]); btnLabel.gameObject.SetActive(true); btnSprite.spriteName = btnSpriteName[1]; break;
                case ClanInviteType.PASSWORD: btnLabel.SetUp(btnName[1]); btnLabel.gameObject.SetActive(true); btnSprite.spriteName = btnSpriteName[1]; break;
                case ClanInviteType.VERIFY: btnLabel.SetUp(btnName[0]); btnLabel.gameObject.SetActive(true); btnSprite.spriteName = btnSpriteName[0]; break;
                default: btnLabel.SetUp(string.Empty); btnLabel.gameObject.SetActive(false); btnSprite.spriteName = btnSpriteName[0]; break;
            }
        }
    }

    protected override void CustomApplyState(TPacketState a_state)
    {

    }

    public void OnAccept()
    {
        m_control.OnAccept(Id, m_inviteType);
    }
}
