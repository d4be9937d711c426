/*
 * Places chat rows top-down at fixed spacing and registers a single one-way date sort that defers
 * to ChatPacket's own CompareTo.
 */
using UnityEngine;

public class GuildChatView : ReuseListView<GuildChatUnit, ChatPacket> {

   void Start () 
   {

   }

   protected override void CustomApplyListEachUnit(GameObject a_item, int a_index)
   {
      a_item.transform.localPosition = (m_columStartHeight - m_columHeight * a_index)*Vector3.up;
   }

   protected override void CustomInit()
   {
      if (m_sortMethods.Count == 0)
      {
         m_sortMethods.Add(new ReuseListOneWaySortDecorate<ChatPacket>(SortByDate ));
      }
   }
   public int SortByDate(ChatPacket x, ChatPacket y)
   {
      return x.CompareTo(y);
   }
}
