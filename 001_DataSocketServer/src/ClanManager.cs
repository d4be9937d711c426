/*
 * Builds and drives the clan panel. Start instantiates every Prefab entry under m_systemRoot, plus
 * one talk object. It also subscribes UpdateInfo and UpdateMapTip to change events on
 * ClanDataManager and UserProfileManager, and OnDestroy removes those same four handlers.
 * UpdateInfo refreshes the labels and level numbers, swaps the two main buttons on guild
 * membership, and fires m_backToMainCallback when the current main-UI page no longer fits that
 * membership. Page switching ends in OpenPage(int), which shows only the SubSystem entry whose
 * index equals the ClanAnimationType value, so list order must follow the enum values.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClanManager : MonoBehaviour {
   public List<GameObject> Prefab;
   public List<GameObject> SubSystem;

   public GameObject TalkPrefab;
   private GameObject TalkObj;
   public Transform m_systemRoot;

   public List<UIButton> mainBtn;
   public GameObject backBtn;

   public List<GameObject> m_mapTip;
   public GameObject m_mainUITip;

   public UILabel m_guildName;
   public SpriteNumberEx m_guildCode;
   public SpriteNumberEx m_guildMoney;
   public SpriteNumberEx m_guildPP;
   public List<SpriteNumberEx> m_lvs;

   public EventDelegate m_selfAniCallback;
   public EventDelegate m_backToMainCallback;

   private ClanAnimationType m_curPage;

	void Start () {
      EventDelegate.Add(ClanDataManager.Ins.onQueryGuild, UpdateInfo);
      EventDelegate.Add(ClanDataManager.Ins.onQuerySelfMember, UpdateInfo);
      EventDelegate.Add(ClanDataManager.Ins.onQueryApplyMember, UpdateMapTip);
      EventDelegate.Add(UserProfileManager.Ins.onSyncParam, UpdateInfo);

      // Each spawned page is appended to SubSystem in Prefab order, so OpenPage's index match
      // holds only if SubSystem starts empty.
      for (int i = 0; i < Prefab.Count; ++i)
      {
         GameObject spawned = GameObject.Instantiate(Prefab[i]) as GameObject;
         spawned.name = Prefab[i].name;
         // After parenting, the local transform is reset so every page sits at the root's origin
         // with unit scale.
         spawned.transform.parent = m_systemRoot;
         spawned.transform.localPosition = Vector3.zero;
         spawned.transform.localRotation = Quaternion.identity;
         spawned.transform.localScale = Vector3.one;
         SubSystem.Add(spawned);
      }

      TalkObj = GameObject.Instantiate(TalkPrefab) as GameObject;
      TalkObj.name = TalkPrefab.name;
      TalkObj.transform.parent = m_systemRoot;
      TalkObj.transform.localPosition = Vector3.zero;
      TalkObj.transform.localRotation = Quaternion.identity;
      TalkObj.transform.localScale = Vector3.one;


      // Fills the display once from the current data instead of waiting for the first event.
      UpdateInfo();
	}

   /// <summary>
   /// Removes exactly the handlers added in Start, so the long-lived managers stop calling into
   /// this destroyed object.
   /// </summary>
   void OnDestroy()
   {
      EventDelegate.Remove(ClanDataManager.Ins.onQueryGuild, UpdateInfo);
      EventDelegate.Remove(ClanDataManager.Ins.onQuerySelfMember, UpdateInfo);
      EventDelegate.Remove(ClanDataManager.Ins.onQueryApplyMember, UpdateMapTip);
      EventDelegate.Remove(UserProfileManager.Ins.onSyncParam, UpdateInfo);

      Prefab.Clear(); Prefab = null;
      SubSystem.Clear(); SubSystem = null;
      m_systemRoot = null;
      TalkPrefab = null;
      TalkObj = null;
      m_mapTip.Clear(); m_mapTip = null;
      mainBtn.Clear(); mainBtn = null;
      m_mainUITip = null;
      m_selfAniCallback = null;
      m_backToMainCallback = null;

   }

   void UpdateInfo()
   {
      m_guildName.text = ClanDataManager.Ins.Data.name;
      m_guildCode.Number = ClanDataManager.Ins.Data.code;
      m_guildMoney.Number = ClanDataManager.Ins.Data.money;
      m_guildPP.Number = UserProfileManager.Ins.GetCoin(CoinDef.PP);

      // mainBtn[0] is shown with a guild and mainBtn[1] without one, so the list needs at least
      // two entries.
      mainBtn[0].gameObject.SetActive(ClanDataManager.Ins.HasGuild());
      mainBtn[1].gameObject.SetActive(!ClanDataManager.Ins.HasGuild());
      // If the player is on the clan page without a guild, or on the create page with one, the
      // page no longer fits and the callback leaves it; m_backToMainCallback must be assigned.
      if (MainUIAnimTrigger.CurPage == MainUIAnimTrigger.UIPage.CLAN && 
        !ClanDataManager.Ins.HasGuild())
         m_backToMainCallback.Execute();
      if (MainUIAnimTrigger.CurPage == MainUIAnimTrigger.UIPage.CLAN_CREATE && 
        ClanDataManager.Ins.HasGuild())
         m_backToMainCallback.Execute();

      UpdateLvs();
      UpdateMapTip();
   }

   void UpdateMapTip()
   {
      // m_mapTip[3] changes only when useCount has at least three entries; for example useCount[2]
      // = 1 with ClanMaxDonateTime 3 turns it on. Otherwise it keeps its previous state.
      m_mapTip[0].SetActive(ClanDataManager.Ins.GetMember(true).Count > 0);
      if(ClanDataManager.Ins.m_data.useCount.Count>2)
         m_mapTip[3].SetActive(ClanDataManager.Ins.m_data.useCount[2] < DataManager.Config.ClanMaxDonateTime);
      // The main UI tip is lit if any map tip is active, including entries this class never sets.
      m_mainUITip.SetActive(m_mapTip.Exists(content=>content.activeSelf));
   }

   void UpdateLvs()
   {
      // Levels are stored zero-based and shown one-based (level 0 shows 1); the loop stops at the
      // shorter of sub and the remaining labels.
      m_lvs[0].Number = ClanDataManager.Ins.Data.level+1;
      for (int i = 0; i < ClanDataManager.Ins.Data.sub.Count && i+1 < m_lvs.Count; i++)
      {
         m_lvs[i+1].Number = ClanDataManager.Ins.Data.sub[i]+1;
      }
   }
   public void OnEnterPanel()
   {
      // The talk object is shown only for guild members; non-members land on the create page.
      if (ClanDataManager.Ins.HasGuild())
      {
         TalkObj.SetActive(true);
         OpenPage(ClanAnimationType.MAP);
      }
      else
      {
         TalkObj.SetActive(false);
         OpenPage(ClanAnimationType.CREATE);
      }
   }
   public void OnReturn()
   {
      OpenPage(ClanAnimationType.MAP);
   }

   /// <summary>
   /// Records the requested page before delegating; calling the int overload directly leaves
   /// m_curPage unchanged unless the guild check below resets it.
   /// </summary>
   public void OpenPage(ClanAnimationType a_type)
   {
      m_curPage = a_type;
      OpenPage((int)a_type);
   }

   public void OpenPage(int a_type)
   {
      // Without a guild, any request is forced to CREATE.
      if (!ClanDataManager.Ins.HasGuild())
      {
         a_type = (int)ClanAnimationType.CREATE;
         m_curPage = ClanAnimationType.CREATE;
      }
      // Exactly one page is active; a type outside SubSystem's range hides all of them.
      for (int i = 0; i < SubSystem.Count; ++i)
      {
         SubSystem[i].SetActive(i == a_type);
      }
      // MAP and CREATE are the landing pages, so the back button appears only on the others.
      backBtn.SetActive(m_curPage != ClanAnimationType.MAP && m_curPage != ClanAnimationType.CREATE);
   }

   public void OpenPage_Hall()
   {
      OpenPage(ClanAnimationType.HALL);
   }
   public void OpenPage_Donate()
   {
      OpenPage(ClanAnimationType.DONATE);
   }
   public void OpenPage_Mission()
   {
      OpenPage(ClanAnimationType.MISSION);
   }
   public void OpenPage_Roulette()
   {
      OpenPage(ClanAnimationType.ROULETTE);
   }
}
