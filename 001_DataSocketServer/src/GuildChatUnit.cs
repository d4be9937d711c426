/*
 * Turns one ChatPacket into a label line. Player chat shows as name and comment in white. System
 * messages are split into an event key and up to three parameters, looked up in the string table,
 * and shown in yellow. The time label shows a day count or HH:mm. SelfApply is public so
 * GuildChatManager's popup uses the same formatting as list rows.
 */
using UnityEngine;

public class GuildChatUnit : ReuseListUnit<GuildChatView, ChatPacket> {

   public UILabel m_chat;
   public SetLabelString m_time;

   void Start () 
   {
      Init();
	}

   #region Abstract
   protected override void CustomApply(int a_index, ChatPacket a_mission, GuildChatView a_control)
   {
      CustomApply(a_index,a_mission);
   }

   protected override void CustomApply(int a_index ,ChatPacket a_chat) {
      SelfApply(a_chat);
   }
   public void SelfApply(ChatPacket a_chat)
   {
      if(a_chat.m_chatType == ChatType.CHAT)
      {
         m_chat.text = a_chat.m_name+" : "+a_chat.m_comment;
         m_chat.color = Color.white;
      }
      else if(a_chat.m_chatType == ChatType.SYSTEM)
      {
         // The comment holds fixed 10-character fields: key, para1, para2, para3, each trimmed.
         // The Min and Max clamps turn missing fields into empty strings; for example, length 23
         // gives para2 as chars 20 to 22 and para3 as "".
         string eventType = a_chat.m_comment.Substring(0,Mathf.Min(a_chat.m_comment.Length,10)).Trim();
         string para1 = a_chat.m_comment.Substring(Mathf.Min(a_chat.m_comment.Length,10),Mathf.Max(Mathf.Min(a_chat.m_comment.Length-10, 10),0)).Trim();
         string para2 = a_chat.m_comment.Substring(Mathf.Min(a_chat.m_comment.Length,20),Mathf.Max(Mathf.Min(a_chat.m_comment.Length-20, 10),0)).Trim();
         string para3 = a_chat.m_comment.Substring(Mathf.Min(a_chat.m_comment.Length,30),Mathf.Max(Mathf.Min(a_chat.m_comment.Length-30, 10),0)).Trim();

         switch(eventType)
         {
         // For these two keys, para2 picks a different string-table key; other para2 values keep
         // the original key.
         case "005":
            if(para2 == "1")
               eventType = "018";
            else if(para2 == "2")
               eventType = "016";
            break;
         case "006":
            if(para2 == "1")
               eventType = "017";
            else if(para2 == "2")
               eventType = "018";
            break;
         // para1 must parse as an integer template ID, or int.Parse throws. para2 becomes that
         // template's CharName and para1 the sender's name.
         case "015":
            int templateID = int.Parse(para1);

            para2 = DataManager.instance.GetStorage<PlayerTemplateStorage>().GetAt(templateID).CharName;
            para1 = a_chat.m_name;
            break;
         }

         // The parameters fill placeholders {0} to {2} of the looked-up format.
         m_chat.text = string.Format(StringTableManager.Instance.GetString(TextCategory.ClanSystemMessage,eventType),para1,para2,para3);
         m_chat.color = Color.yellow;
      }
      // Compares calendar dates, not elapsed time: a message at 23:50 viewed at 00:10 shows one
      // day. Same-day or future dates show HH:mm.
      if((TempDataManager.Ins.Now.Date - a_chat.m_date.Date).Days>0)
         m_time.SetUp(string.Format(StringTableManager.Instance.GetString(TextCategory.ClanSystemMessage,"Chat_Date"),
         (TempDataManager.Ins.Now.Date - a_chat.m_date.Date).Days.ToString()));
      else
         m_time.SetUp(a_chat.m_date.ToString("HH:mm"));
   }
    #endregion

}
