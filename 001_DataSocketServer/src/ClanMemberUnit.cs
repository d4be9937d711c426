/*
 * Shows one row of the reusable member list for a clan member or an applicant. CustomApply fills
 * the labels from a ClanMemberPacket. It treats the row as an applicant when the packet is in
 * ClanDataManager.GetMember(true), and switches the buttons and info panels on that. Click
 * handlers pass Id to the owning ClanMemberView through m_control.
 */
using UnityEngine;

public class ClanMemberUnit : ReuseListUnit<ClanMemberView, ClanMemberPacket> {

   public int Id;
   public BindAtlasLoader icon;
   public UILabel nameLabel;
   public UILabel loginTimeLabel;
   public SpriteNumberEx rank;
   public SpriteNumberEx dedication_week;
   public SpriteNumberEx dedication_total;
   public SetLabelString m_leader;
   public UISprite m_leaderSprite;

   #region hideTestButton

   public UIButton m_acceptBtn;
   public UIButton m_rejectBtn;
   public UIButton m_infoBtn;
   public GameObject[] infos;
   bool isApply;

   #endregion

   void Start () {

      Init();
	}

	void OnDestroy () {
      icon = null;
      nameLabel = null;
      loginTimeLabel = null;
      rank = null;
      dedication_total = null;
      dedication_week = null;
      m_leader = null;
      m_leaderSprite = null;
      m_acceptBtn = null;
      m_rejectBtn = null;
      m_infoBtn = null;
	}

   #region Abstract
   /// <summary>
   /// This overload ignores the control argument and uses the two-argument version.
   /// </summary>
   protected override void CustomApply(int a_index, ClanMemberPacket a_packet, ClanMemberView a_control)
   {
      CustomApply(a_index,a_packet);
   }

   protected override void CustomApply(int a_index ,ClanMemberPacket a_packet) {
      Id = a_packet.id;
      nameLabel.text = a_packet.name;
      loginTimeLabel.text = a_packet.GetLastLoginText();
      rank.Number = a_packet.rank;
      dedication_week.Number = a_packet.dedication_week;
      dedication_total.Number = a_packet.dedication_total;

      // Membership uses the list's default equality for ClanMemberPacket. Applicant rows show
      // accept and reject, and other rows show the info button.
      isApply = ClanDataManager.Ins.GetMember(true).Contains(a_packet);
      m_rejectBtn.gameObject.SetActive(isApply);
      m_acceptBtn.gameObject.SetActive(isApply);
      m_infoBtn.gameObject.SetActive(!isApply);

      // A negative template index means there is no portrait, so the icon is cleared and a warning
      // is logged.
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

      // infos[0] is the member panel and infos[1] the applicant panel, so the array needs two
      // entries.
      infos[0].SetActive(!isApply);
      infos[1].SetActive(isApply);

      // Master is checked before sub-leader; index 0, 1 or 2 selects matching entries in both
      // leaderSpriteName and leaderName.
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
   }

   protected override void CustomApplyState(TPacketState a_state) {
   }

    #endregion

   /// <summary>
   /// For a non-applicant row, passes Id to the view's OnAccept; applicant rows do nothing here.
   /// </summary>
   public void OnBK()
   {
      if (!isApply)
      {
         m_control.OnAccept(Id);
      }
   }
   public void OnAccept()
   {
      m_control.OnAccept(Id);
   }
   public void OnReject()
   {
      m_control.OnReject(Id);
   }
}
