/*
 * Reusable list view for clan member rows. It registers five comparers once, places rows in a
 * vertical column, and relays accept and reject clicks from its units to the mAcceptEvent and
 * mRejectEvent delegates set by its owner.
 */
using UnityEngine;

public class ClanMemberView : ReuseListView<ClanMemberUnit, ClanMemberPacket> {

   public delegate void ClickEvent(int a_id);

   public bool isApply;
   public int m_columHeightApply;
   public ClickEvent mAcceptEvent;
   public ClickEvent mRejectEvent;

   public void Start()
   {
      Init();
   }

   protected override void CustomInit()
   {
      // The guard stops duplicate registration if CustomInit runs again; registration order fixes
      // each method's sort index.
      if (m_sortMethods.Count == 0)
      {
         m_sortMethods.Add(new ReuseListSortDecorate<ClanMemberPacket>(SortByLeader, -1));
         m_sortMethods.Add(new ReuseListSortDecorate<ClanMemberPacket>(SortByLv, 1));
         m_sortMethods.Add(new ReuseListSortDecorate<ClanMemberPacket>(SortByWeek, -1));
         m_sortMethods.Add(new ReuseListSortDecorate<ClanMemberPacket>(SortByTotal, -1));
         m_sortMethods.Add(new ReuseListSortDecorate<ClanMemberPacket>(SortByDate, -1));
      }
   }

   protected override void CustomApplyListEachUnit(GameObject a_item, int a_index)
   {
      // Row y equals start minus spacing times index; for example, start 100, spacing 30 and index
      // 2 give 40. Applicant lists use m_columHeightApply.
      a_item.transform.localPosition = (m_columStartHeight - (isApply?m_columHeightApply:m_columHeight) * a_index)*Vector3.up;

   }

   public void OnAccept(int a_id)
   {
      // Both delegates are invoked without a null check, so the owner must assign them before rows
      // are clickable.
      mAcceptEvent(a_id);
   }

   public void OnReject(int a_id)
   {
      mRejectEvent(a_id);
   }

   public int SortByLv(ClanMemberPacket x, ClanMemberPacket y)
   {
      return x.rank.CompareTo(y.rank);
   }
   public int SortByTotal(ClanMemberPacket x, ClanMemberPacket y)
   {
      return x.dedication_total.CompareTo(y.dedication_total);
   }
   public int SortByWeek(ClanMemberPacket x, ClanMemberPacket y)
   {
      return x.dedication_week.CompareTo(y.dedication_week);
   }
   public int SortByLeader(ClanMemberPacket x, ClanMemberPacket y)
   {
      // Returns 1 when only x is master; sub-leader status is compared only when master status
      // ties, and otherwise the result is 0.
      if(ClanDataManager.Ins.IsMasterLeader(x.id) != ClanDataManager.Ins.IsMasterLeader(y.id))
         return ClanDataManager.Ins.IsMasterLeader(x.id) ? 1 :-1;
      if(ClanDataManager.Ins.IsSubLeader(x.id) != ClanDataManager.Ins.IsSubLeader(y.id))
         return ClanDataManager.Ins.IsSubLeader(x.id) ? 1 :-1;

      return 0;
   }
   public int SortByDate(ClanMemberPacket x, ClanMemberPacket y)
   {
      // The operands are swapped, so the later login compares as smaller.
      return y.LastLoginDate.CompareTo(x.LastLoginDate);
   }
}
