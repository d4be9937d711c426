/*
 * Keeps the party-editing screen in step with TeamManager's team slots and sends edits back to the
 * server later. TeamManager's onQueryParty event and page entry call OnQueryParty, which calls
 * ApplyForParty and then Apply to redraw the totals and every member widget. Picking a slot opens
 * the card bag in outer mode, and its callbacks (OnSelectBack or OnSelectBackIn) write the choice
 * into TeamManager and set m_bDirty. FixedUpdate and OnDestroy then send one ModRequest for all
 * pending edits. Battle entry uses ApplyForBattle and the custom AP picker before calling
 * BattleLogManager.GoBattle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PartyManager : MonoBehaviour
{	
	[Header("=== Total Info =====================")]
	public SpriteNumberEx m_totalCost;
	public SpriteNumberEx m_totalCostMax;
	public SpriteNumberEx m_totalAtk;
	public SpriteNumberEx m_totalHP;
	public SpriteNumberEx m_totalHeal;
	public SpriteNumberEx m_totalWluck;
	public UILabel m_totalTime;
	public SpriteNumberEx m_totalBluck;
	public UILabel m_totalAnger;

	[Header("=== Member Info ====================")]
	public List<TeamMember> m_members;

	public List<UIButton> m_groupButton;
	public List<GameObject> m_groupMask;

	public UISimpleToggleObjects m_curToggle;
	public List<UISimpleToggleObjects> m_toggleMembers;

	public string[] m_onSpriteName;
	public string[] m_offSpriteName;

	public Color[] m_faithColor;

	public int iniUIPanelY;
	public int iniSizeY;
	public int iniCenterY;

	public GameObject backToMain;
	public UIScrollView m_scrollView;

	/// <summary>
	/// Flat slot index: slot / Define.PARTNER_COUNT is the team and slot % Define.PARTNER_COUNT is
	/// the position in it. For example, with a PARTNER_COUNT of 5, slot 7 is team 1, position 2.
	/// </summary>
	private int m_curSelectSlot = 0;
	private int m_curSelectGroup = 0;

	/// <summary>
	/// Set by each team edit and cleared when ModRequest is sent, so several edits are sent in one
	/// request.
	/// </summary>
	private bool m_bDirty = false;
	/// <summary>
	/// True while the card bag is open for a slot, so no request is sent while a replacement is
	/// still being chosen.
	/// </summary>
	private bool m_bInSelect = false;

	public CardBagManager m_cardBag;
	public CardInfoManager m_cardInfo;
	public EventDelegate m_selfAniCallback;

	public GameObject  m_partyPanel;
	public UIWarningMsg m_ClearAllCheckMsg;

	[Header("=== Battle =========================")]
	public GameObject m_party;
	public UIPanel m_partyUnit;
	public int sizeY;
	public int centerY;
	public int UIPanelY;
	public GameObject backToFriend;

	public GameObject goBattleObj;
	public UIButton goBattleBtn;
	public FriendPacket battleFriend;
	public FriendUnit m_friendUnit;

	public GameObject m_customAPObj;
	public List<SpriteNumberEx> m_customAPNumbers;
	public List<UIButton> m_customAPButtons;

	void Start() 
	{
		// The handler must be added here and removed in OnDestroy, or the event would still call
		// into this destroyed object.
		EventDelegate.Add(TeamManager.Ins.onQueryParty, OnQueryParty);

		m_curSelectSlot = 0;
		m_curSelectGroup = TeamManager.Ins.m_data.battleTeamId;
		OnQueryParty();
		OnSelectGroup("Party" + (m_curSelectGroup + 1));
	}

	/// <summary>
	/// Edits are sent only once the user has left the PARTY page and no selection is open.
	/// </summary>
	void FixedUpdate()
	{
		if (m_bDirty && !m_bInSelect && MainUIAnimTrigger.CurPage != MainUIAnimTrigger.UIPage.PARTY)
		{
			m_bDirty = false;
			TeamManager.Ins.ModRequest();
		}
	}

	void OnDestroy()
	{
		EventDelegate.Remove(TeamManager.Ins.onQueryParty, OnQueryParty);

		m_totalCost = null;
		m_totalCostMax = null;
		m_totalAtk = null;
		m_totalHP = null;
		m_totalHeal = null;
		m_totalWluck = null;
		m_totalBluck = null;
		m_totalTime = null;
		m_totalAnger = null;
		m_members.Clear();
		m_members = null;
		m_groupButton.Clear();
		m_groupButton = null;
		m_groupMask.Clear();
		m_groupMask = null;
		m_curToggle = null;
		m_toggleMembers.Clear();
		m_toggleMembers = null;
		m_onSpriteName = null;
		m_offSpriteName = null;
		backToMain = null;
		m_cardBag = null;
		m_cardInfo = null;
		m_selfAniCallback.Clear();
		m_selfAniCallback = null;
		m_partyPanel = null;
		m_party = null;
		m_partyUnit = null;
		backToFriend = null;
		goBattleObj = null;
		goBattleBtn = null;
		m_friendUnit = null;
		m_customAPObj = null;
		m_customAPNumbers.Clear();
		m_customAPNumbers = null;

		// Sends an edit that is still pending when the object goes away, but only if TeamManager
		// still exists.
		if (m_bDirty && TeamManager.Ins != null)
		{
			m_bDirty = false;
			TeamManager.Ins.ModRequest();
		}
	}

	public void OnEnter()
	{
		ShowCustomAP(false);
		OnQueryParty();
	}

	public void onEnterFromStage()
	{
		OnQueryParty();
	}

	public void OnExit()
	{
		// Clears the five card-bag marks that OnSelectMember sets, so the bag shows no team marks
		// when it is opened elsewhere.
		m_cardBag.SetState(CardBagStat.Stat_OverCost, null, true, false);
		m_cardBag.SetState(CardBagStat.Stat_InUse, null, true, false);
		m_cardBag.SetState(CardBagStat.Stat_ShowCost, null, true, false);
		m_cardBag.SetState(CardBagStat.Stat_ShowRemove, null, true, false);
		m_cardBag.SetState(CardBagStat.Stat_ShowReplace, null, true, false);
	}

	public void OnQueryParty()
	{
		// Until TeamManager has synced, there is no slot data to draw, so the screen keeps its old
		// content.
		if (TeamManager.Ins.IsSync == false)
			return;

		ApplyForParty();
	}

	void Apply()
	{
		ApplyCommonInfo();

		// Walks the member widgets of every team, not only the selected one. Widget i shows team i
		// / PARTNER_COUNT, position i % PARTNER_COUNT. A slot holding no id greater than zero, or
		// a slot past the end of a short list, is shown blank.
		for (int i = 0; i < m_members.Count; ++i)
		{
			List<int> m_cards = TeamManager.Ins.GetTeamSlot(i / Define.PARTNER_COUNT);

			if (m_cards.Count > i % Define.PARTNER_COUNT && m_cards[i % Define.PARTNER_COUNT] > 0)
			{
				CardPacket card = CardManager.Ins.GetCard(m_cards[i % Define.PARTNER_COUNT]);
				PlayerTemplate p = card.GetPlayerTemplate();
				CharAttr attr = card.GetCharAttr();
				m_members[i].m_icon.LoadedBindAtlas(UICommon.generateCharAtlasByID(p.m_iconImage), p.m_iconImage.ToString());
				m_members[i].m_rank.Number = Formula.CardLevelByExp(card.exp, p.m_InBorn);
				m_members[i].m_rank.gameObject.SetActive(true);
				m_members[i].m_star.Number = p.m_cost;
				m_members[i].m_star.gameObject.SetActive(true);
				m_members[i].m_atk.Number = attr.TotalAbility.Param[1];
				// m_faithColor is indexed directly by the card's attribute, so it needs one entry
				// for each attribute value.
				m_members[i].m_atk.Color = m_faithColor[card.attribute];
				m_members[i].m_atk.gameObject.SetActive(true);
				m_members[i].m_plus.Number = card.plus;
				m_members[i].m_plus.gameObject.SetActive(card.plus > 0);
				m_members[i].m_generation.Number = card.generation;
			}
			else
			{
				m_members[i].m_icon.LoadedBindAtlas(UICommon.GetNullIconDes());
				m_members[i].m_rank.Number = 0;
				m_members[i].m_rank.gameObject.SetActive(false);
				m_members[i].m_star.Number = 0;
				m_members[i].m_star.gameObject.SetActive(false);
				m_members[i].m_atk.Number = 0;
				m_members[i].m_atk.gameObject.SetActive(false);
				m_members[i].m_generation.Number = 0;
				m_members[i].m_plus.Number = 0;
				m_members[i].m_plus.gameObject.SetActive(false);
			}
		}
	}

	void ApplyCommonInfo()
	{
		// Param indices map to the labels as follows: 0 HP, 1 attack, 2 heal, 5 Wluck, 6 Bluck.
		// Param 5 and Param 6 also feed the time and anger conversions below.
		CharAbility total = TeamManager.Ins.GetTotalAbility(m_curSelectGroup);
		m_totalCost.Number = total.Cost;
		m_totalCostMax.Number = Formula.TeamCostByRank(UserProfileManager.Ins.Rank);
		m_totalAtk.Number = total.Param[1];
		m_totalHP.Number = total.Param[0];
		m_totalHeal.Number = total.Param[2];
		m_totalWluck.Number = total.Param[5];
		if (m_totalBluck != null)
			m_totalBluck.Number = total.Param[6];

		List<int> cardList = TeamManager.Ins.GetTeamSlot(m_curSelectGroup);
		for (int i = 0; i < cardList.Count; ++i)
		{
			if (cardList[i] < 0)
				continue;
		}

		float fTime = Formula.TranslateTimePoint(total.Param[5]);
		float fAnger = Formula.TranslateAngerPoint(total.Param[6]);
		// Values of 100 or more get one decimal place and smaller values get two, e.g. 123.45
		// shows as "123.5" and 9.876 as "9.88".
		if (fTime >= 100.0f)
			m_totalTime.text = string.Format("{0:0.0}", fTime);
		else
			m_totalTime.text = string.Format("{0:0.00}", fTime);
		if (fAnger >= 100.0f)
			m_totalAnger.text = string.Format("{0:0.0}", fAnger);
		else
			m_totalAnger.text = string.Format("{0:0.00}", fAnger);

		// Battle can start only when the selected team has a nonzero total cost.
		goBattleBtn.isEnabled = (m_totalCost.Number > 0);
	}

	public void OnSelectGroup(string a_group)
	{
		// Takes the text after the first 'y' as a 1-based group number, so "Party3" selects group
		// 2.
		m_curSelectGroup = Convert.ToInt32(a_group.Split('y')[1]) - 1;
		UpdateGroupBtn();
		ApplyCommonInfo();
	}
	
	void UpdateGroupBtn()
	{
		for (int i = 0; i < Define.TEAM_MAX; ++i)
		{
			// Each group has two buttons, at i and i + TEAM_MAX, which use sprite pair 0 and pair
			// 1. A button with an empty normalSprite is left unchanged.
			if(string.IsNullOrEmpty(m_groupButton[i].normalSprite) == false)
				m_groupButton[i].normalSprite = (m_curSelectGroup == i) ? m_onSpriteName[0] : m_offSpriteName[0];
			if (string.IsNullOrEmpty(m_groupButton[i + Define.TEAM_MAX].normalSprite) == false)
				m_groupButton[i + Define.TEAM_MAX].normalSprite = (m_curSelectGroup == i) ? m_onSpriteName[1] : m_offSpriteName[1];
			m_groupMask[i].SetActive(i != m_curSelectGroup);

			if (i == m_curSelectGroup)
			{
				if (m_curToggle.objs != null) m_curToggle.objs.Clear();
				// Gets a new copy of the group's objects, so the Clear above never empties
				// m_toggleMembers.
				m_curToggle.objs = new List<GameObject>(m_toggleMembers[i].objs);
			}
		}
	}

	public void OnSelectMember(string a_member)
	{		
		// Takes the text after the first 'r' as a 1-based flat slot number.
		m_curSelectSlot = Convert.ToInt32(a_member.Split('r')[1]) - 1;

		// A tap on another group's slot only switches to that group. The slot is edited on a
		// second tap, once its group is selected.
		if (m_curSelectSlot / Define.PARTNER_COUNT != m_curSelectGroup)
		{
			OnSelectGroup("Party" + (m_curSelectSlot / Define.PARTNER_COUNT + 1));
			return;
		}

		m_bInSelect = true;
		m_cardBag.m_bOuter = true;
		m_cardBag.m_bOuterMulti = false;
		m_cardBag.mOuterClickEvent = OnSelectBack;
		m_cardBag.mOuterCanelEvent = OnSelectBackIn;

		// The current card's cost is read first so that the candidates below can be costed as
		// replacements for it.
		CardPacket card = CardManager.Ins.GetCard(TeamManager.Ins.GetTeamSlot(m_curSelectSlot / Define.PARTNER_COUNT)[m_curSelectSlot % Define.PARTNER_COUNT]);
		PlayerTemplate pt = card.GetPlayerTemplate();
		int curCost = pt.m_cost;
		// Marks as over cost each card that is not already in this team and whose cost, swapped
		// for the current one, would go over the cap. Cards with no template are also marked. For
		// example, with a total of 30, a max of 40 and a current card cost of 5, a card costing 16
		// gives 16 + 30 - 5 = 41, which is over the cap.
		List<CardPacket> prefList = CardManager.Ins.GetCards().FindAll((CardPacket content) =>
			{
				if (TeamManager.Ins.IsInTeamBySlot(m_curSelectSlot / Define.PARTNER_COUNT, content.id) >= 0)
					return false;
				pt = content.GetPlayerTemplate();
				if (pt != null)
					return pt.m_cost + m_totalCost.Number - curCost > m_totalCostMax.Number;
				else
					return true;
			});

		m_cardBag.m_curTeamCostNumber.Number = m_totalCost.Number - curCost;
		m_cardBag.m_maxTeamCostNumber.Number = m_totalCostMax.Number;
		m_cardBag.m_teamCostObj.SetActive(true);

		List<int> overCostList = new List<int>();
		prefList.ForEach((CardPacket content) =>
			{
				overCostList.Add(content.id);
			});

		List<int> useList = new List<int>();
		CardManager.Ins.GetCards().FindAll((CardPacket content) =>
			{
				// Marks as in use every card with the 16 bit set in its flag.
				return (content.flag & 16) > 0;
			}).ForEach((CardPacket content) =>
				{
					useList.Add(content.id);
				});

		m_cardBag.OnEnterPanel(true);
		m_cardBag.m_cancelBtnObj.SetActive(true);
		m_cardBag.m_exitBtnObj.SetActive(false);
		m_cardBag.SetState(CardBagStat.Stat_OverCost, overCostList, false, false);
		m_cardBag.SetState(CardBagStat.Stat_InUse, useList, false, false);
		m_cardBag.SetState(CardBagStat.Stat_ShowReplace, null, true, true);
		m_cardBag.SetState(CardBagStat.Stat_ShowCost, null, true, true);
		m_cardBag.SetState(CardBagStat.Stat_InTeam, TeamManager.Ins.GetTeamSlot(m_curSelectSlot / Define.PARTNER_COUNT), false, false);
		List<int> me = new List<int>();
		me.Add(card.id);
		m_cardBag.SetState(CardBagStat.Stat_ShowRemove, me, false, false);
		m_cardBag.m_selfAniCallback.Execute();
	}

	public void OnSelectBackIn()
	{
		m_bInSelect = false;
		m_cardBag.m_bOuter = false;
		m_cardBag.m_cancelBtnObj.SetActive(false);
		m_cardBag.m_exitBtnObj.SetActive(true);
		m_cardBag.m_teamCostObj.SetActive(false);
		// Unsubscribes both callbacks, so a later use of the card bag does not call back into this
		// screen.
		m_cardBag.mOuterCanelEvent -= OnSelectBackIn;
		m_cardBag.mOuterClickEvent -= OnSelectBack;

		m_selfAniCallback.Execute();
	}

	public void OnSelectBack(CardPacket a_packet)
	{
		OnSelectBackIn();

		// Three cases. Choosing the card already in the slot empties the slot (-1). Choosing a
		// card from another position in the same team swaps the two. Any other card simply goes
		// into the slot.
		if (TeamManager.Ins.GetTeamSlot(m_curSelectSlot / Define.PARTNER_COUNT)[m_curSelectSlot % Define.PARTNER_COUNT] == a_packet.id)
		{
			TeamManager.Ins.SetTeamMember(m_curSelectSlot / Define.PARTNER_COUNT, m_curSelectSlot % Define.PARTNER_COUNT, -1);
		}
		else if (TeamManager.Ins.IsInTeamBySlot(m_curSelectSlot / Define.PARTNER_COUNT, a_packet.id) >= 0)
		{
			// The other position must take the slot's old card before the next line overwrites the
			// slot.
			TeamManager.Ins.SetTeamMember(m_curSelectSlot / Define.PARTNER_COUNT, TeamManager.Ins.IsInTeamBySlot(m_curSelectSlot / Define.PARTNER_COUNT, a_packet.id), TeamManager.Ins.GetTeamSlot(m_curSelectSlot / Define.PARTNER_COUNT)[m_curSelectSlot % Define.PARTNER_COUNT]);
			TeamManager.Ins.SetTeamMember(m_curSelectSlot / Define.PARTNER_COUNT, m_curSelectSlot % Define.PARTNER_COUNT, a_packet.id);
		}
		else
		{
			TeamManager.Ins.SetTeamMember(m_curSelectSlot / Define.PARTNER_COUNT, m_curSelectSlot % Define.PARTNER_COUNT, a_packet.id);
		}

		m_bDirty = true;
		Apply();
	}

	public void OnShowMember(string a_member)
	{
		m_curSelectSlot = Convert.ToInt32(a_member.Split('r')[1]) - 1;
		// Only a slot holding an id of 0 or more opens the card info, and closing that panel plays
		// this screen's animation callback.
		if (TeamManager.Ins.GetTeamSlot(m_curSelectSlot / Define.PARTNER_COUNT)[m_curSelectSlot % Define.PARTNER_COUNT] >= 0)
		{
			CardPacket card = CardManager.Ins.GetCard(TeamManager.Ins.GetTeamSlot(m_curSelectSlot / Define.PARTNER_COUNT)[m_curSelectSlot % Define.PARTNER_COUNT]);
			m_cardInfo.ApplyInfoFromPacket(card);
			m_cardInfo.Open(CardInfoType.AllInfo);
			m_cardInfo.SetCloseTo(m_selfAniCallback);

			m_cardInfo.m_selfAniCallback.Execute();
		}
	}

	public void OnClaerGroup(string a_group)
	{
		// As in OnSelectGroup, a clear button for a group that is not selected only selects that
		// group.
		int group = Convert.ToInt32(a_group.Split('y')[1])- 1;
		if (m_curSelectGroup != group)
		{
			OnSelectGroup(a_group);
			return;
		}

		// An already empty team gets no confirmation dialog.
		if (TeamManager.Ins.GetTeamSlot(m_curSelectGroup).Exists((int content) => { return content > 0; }) == false)
			return;

		WarningSystem.Instance.ShowWarningMessageYesNo(m_ClearAllCheckMsg, OnClearGroupSure, null);
	}

	private void OnClearGroupSure()
	{
		for (int i = 0; i < Define.PARTNER_COUNT; ++i)
			TeamManager.Ins.SetTeamMember(m_curSelectGroup, i, -1);

		m_bDirty = true;
		Apply();
	}

	public void ApplyForParty()
	{
		// Only the clip region's y and w are replaced, with the party-mode values. ApplyForBattle
		// uses the battle values for the same fields.
		Vector4 region = m_partyUnit.baseClipRegion;
		region.y = iniUIPanelY;
		region.w = iniSizeY;
		m_partyUnit.baseClipRegion = region;

		backToMain.SetActive(true);
		backToFriend.SetActive(false);
		m_friendUnit.gameObject.SetActive(false);
		goBattleObj.SetActive(false);
		Apply();
	}

	public void ApplyForBattle()
	{
		Vector4 region = m_partyUnit.baseClipRegion;
		region.y = UIPanelY;
		region.w = sizeY;
		m_partyUnit.baseClipRegion = region;

		backToMain.SetActive(false);
		backToFriend.SetActive(true);
		m_friendUnit.gameObject.SetActive(true);
		m_friendUnit.ApplyOne(battleFriend);
		goBattleObj.SetActive(true);
		ShowCustomAP(false);
		Apply();

		// These names are passed to Invoke as strings, so the methods below must keep these exact
		// names. Groups 3 and up scroll to the bottom and the rest to the top.
		if (m_curSelectGroup >= 3)
			Invoke("MoveScrollViewDown", 0.1f);
		else
			Invoke("MoveScrollViewTop", 0.1f);
	}
	public void MoveScrollViewDown()
	{
		m_scrollView.verticalScrollBar.value = 1f;
	}
	public void MoveScrollViewTop()
	{
		m_scrollView.verticalScrollBar.value = 0f;
	}

	public void GoBattle()
	{
		LittleStageTemplate lt = DataManager.instance.GetStorage<LittleStageTemplateStorage>().GetAt(BattleLogManager.Ins.BattleID);
		// Stages with custom AP first show the AP picker, and OnClickCustomAPSure starts the
		// battle. Other stages start the battle at once.
		if (lt.m_battleCustomAP.bCostumAP)
		{
			SetUpCustomAP(lt.m_battleCustomAP.selections);
			ShowCustomAP(true);
		}
		else
		{
			BattleLogManager.Ins.GoBattle(m_curSelectGroup, battleFriend);
		}
	}

	public void ShowCustomAP(bool a_bShow)
	{
		m_customAPObj.SetActive(a_bShow);
	}

	public void SetUpCustomAP(List<int> a_list)
	{
		// Reset to 0 so that OnClickCustomAPSure cannot start a battle before a value is chosen.
		BattleLogManager.Ins.CustomAP = 0;

		for (int i = 0; i < m_customAPNumbers.Count; ++i)
		{
			if (i < a_list.Count)
			{
				m_customAPNumbers[i].Number = a_list[i];
				m_customAPButtons[i].isEnabled = true;
				m_customAPNumbers[i].gameObject.SetActive(true);
			}
			else
			{
				m_customAPButtons[i].isEnabled = false;
				m_customAPNumbers[i].gameObject.SetActive(false);
			}

			m_customAPNumbers[i].Color = Color.white;
			m_customAPButtons[i].defaultColor = Color.white;
		}

		// Selects the first entry by default, so a_list must not be empty.
		OnClickCustomAP(a_list[0]);
	}

	public void OnClickCustomAP(int a_ap)
	{
		for (int i = 0; i < m_customAPNumbers.Count; ++i)
		{
			// Highlights each button whose number equals the chosen AP and greys all the others.
			if(m_customAPNumbers[i].Number == a_ap)
			{
				m_customAPNumbers[i].Color = Color.white;
				m_customAPButtons[i].defaultColor = Color.white;
			}
			else
			{
				m_customAPNumbers[i].Color = Color.gray;
				m_customAPButtons[i].defaultColor = Color.gray;
			}
		}

		BattleLogManager.Ins.CustomAP = a_ap;
	}

	public void OnClickCustomAPSure()
	{
		// Starts the battle only when an AP greater than zero has been chosen.
		if (BattleLogManager.Ins.CustomAP > 0)
			BattleLogManager.Ins.GoBattle(m_curSelectGroup, battleFriend);
	}

	public void OnClickCustomAPReturn()
	{
		ShowCustomAP(false);
	}
}
