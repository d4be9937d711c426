/*
 * Drives the guild chat board. Start subscribes OnQueryChat to ClanDataManager.onQueryChat, sends
 * a first query, fills the list, and then repeats the query every m_autoQueryTime seconds. Queries
 * are throttled by m_lastQueryTime against m_minQueryTime, and posting a comment resets that
 * timer. ClickFilter cycles the shown type through All, CHAT and SYSTEM and refetches. While the
 * full window is closed, each data update shows the last message in the single m_chatUnit popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildChatManager : ReuseListBoard<GuildChatView, ChatPacket> {

   public UILabel m_comment;
   public GuildChatUnit m_chatUnit;
   public GameObject m_allChatWindow;

   public float m_autoQueryTime;
   public double m_minQueryTime;
   public List<GameObject> m_filterTab;
   public Animator m_chatUnitAnimator;
   public GameObject m_openButton;
   public GameObject m_closeButton;
   private ChatType m_nowChatType = ChatType.All;

   private List<ChatPacket> m_chatList;
   private System.DateTime m_lastQueryTime;

	void Start () 
   {
      Init();
      Views[0].SetActive(true);
      EventDelegate.Add(ClanDataManager.Ins.onQueryChat, OnQueryChat);
      QueryChatRequest();
      ApplyMessage();
      // InvokeRepeating finds the method by its name string, so renaming QueryChatRequest silently
      // stops the polling.
      InvokeRepeating("QueryChatRequest",m_autoQueryTime,m_autoQueryTime);

   }
   public override void OnDestroy()
   {
      EventDelegate.Remove(ClanDataManager.Ins.onQueryChat, OnQueryChat);
      base.OnDestroy();
   }

	void Update () {}

   void OnQueryChat()
   {
      ApplyMessage();
      // The popup is shown only while the full window is hidden and the list has entries; it takes
      // the last entry of m_chatList.
      if (!m_allChatWindow.activeSelf && m_chatList.Count > 0)
      {
         m_chatUnit.SelfApply(m_chatList[m_chatList.Count - 1]);
         m_chatUnitAnimator.SetTrigger("Active");
      }
   }

   void ApplyMessage()
   {
      // Refetches for the current filter, reapplies the current sort index and moves the scroll
      // bar to value 1.
      m_chatList = ClanDataManager.Ins.GetChat(m_nowChatType);
      ReuseViews[0].Apply(m_chatList);
      ReuseViews[0].OnEnable();
      ReuseViews[0].Sort(m_curSortIndex,false);
      ReuseViews[0].m_scrollBar.value = 1;
   }

   #region Public Function
   public void QueryChatRequest()
   { 
      // For example, with m_minQueryTime 2, a call 1.5 seconds after the last query is dropped.
      // The unset DateTime lets the first call through, and non-members never query.
      if((TempDataManager.Ins.Now-m_lastQueryTime).TotalSeconds < m_minQueryTime)
         return;
      if(!ClanDataManager.Ins.HasGuild())
         return;

      m_lastQueryTime = TempDataManager.Ins.Now;
      QueryChatRequest query = new QueryChatRequest();
      query.guildID = ClanDataManager.Ins.m_data.id;
      query.chatVer = ClanDataManager.Ins.MaxChatVer;
      UnityWebRequest.Instance.Post(query, false);
   }

   public void PostCommentRequest()
   {
      if(!ClanDataManager.Ins.HasGuild())
         return;
      // Resets the throttle, so an automatic query within m_minQueryTime of a post is skipped.
      m_lastQueryTime = TempDataManager.Ins.Now;
      PostCommentRequest post = new PostCommentRequest();
      post.guildID = ClanDataManager.Ins.m_data.id;
      post.chatVer = ClanDataManager.Ins.MaxChatVer;
      post.guildComment = m_comment.text;
      UnityWebRequest.Instance.Post(post, false);
      // The input is cleared as soon as the request is handed off, whatever the result.
      m_comment.text = string.Empty;
   }

   public void SwitchChatWindow()
   {
      // The popup is forced out before the window toggles; unlike Open and CloseChatWindow, this
      // does not update the open and close buttons.
      if(m_chatUnit.gameObject.activeSelf)
         m_chatUnitAnimator.SetTrigger("ForceDisActive");
      m_allChatWindow.SetActive(!m_allChatWindow.activeSelf);
   }

   public void OpenChatWindow()
   {
      if(m_chatUnit.gameObject.activeSelf)
         m_chatUnitAnimator.SetTrigger("ForceDisActive");
      m_allChatWindow.SetActive(true);
      m_openButton.SetActive(false);
      m_closeButton.SetActive(true);
      ReuseViews[0].m_scrollBar.value = 1;
   }
   
   public void CloseChatWindow()
   {
      m_allChatWindow.SetActive(false);
      m_openButton.SetActive(true);
      m_closeButton.SetActive(false);
   }

   public void ClickFilter()
   {
      // m_filterTab entries 0, 1 and 2 mark All, CHAT and SYSTEM; exactly one is active after each
      // click.
      if(m_nowChatType == ChatType.All)
      {
         m_filterTab[0].SetActive(false);
         m_filterTab[1].SetActive(true);
         m_filterTab[2].SetActive(false);
         m_nowChatType = ChatType.CHAT;
      }
      else if(m_nowChatType == ChatType.CHAT)
      {
         m_filterTab[0].SetActive(false);
         m_filterTab[1].SetActive(false);
         m_filterTab[2].SetActive(true);
         m_nowChatType = ChatType.SYSTEM;
      }
      else
      {
         m_filterTab[0].SetActive(true);
         m_filterTab[1].SetActive(false);
         m_filterTab[2].SetActive(false);
         m_nowChatType = ChatType.All;
      }
      ApplyMessage();
   }

   #endregion
}
