/*
 * Drives the combine screen for one room slot in two modes. In editing mode the player picks a
 * left and right card, an item for each side and up to three middle items, then sends a
 * CombineRequest. In review mode the screen shows a running combine from a RoomPacket and cannot
 * be edited. Card picking is handed to CardBagManager and item picking to BagManager by assigning
 * this class's Return and Cancel methods as their callbacks; each Apply method then stores the
 * chosen id, refreshes its widgets and, for cards and the percentage item, calls CheckBtnStat. The
 * shared flag m_bActive selects the mode: every picker-opening handler returns early when it is
 * set, and OnClickStart either finishes the room or posts the request.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombineManager : MonoBehaviour {
    public RoomManager m_roomMgr;
    public CardBagManager m_cardBagMgr;
    public CardBagFilter m_cardBagFilter;
    public BagManager m_bagMgr;

    /// <summary>
    /// Executed when a picker closes, and only when the Apply call asks for animation, so this
    /// panel's own transition can run. The bag managers' own m_selfAniCallback is executed when a
    /// picker opens.
    /// </summary>
    public EventDelegate m_selfAniCallback;

    /// <summary>
    /// True while reviewing an existing combine from a RoomPacket; false while a new combine is
    /// being set up for an empty slot.
    /// </summary>
    bool m_bActive = false;
    /// <summary>
    /// Room slot index, sent as CombineRequest.index or passed to RoomManager.OnClickFinish.
    /// </summary>
    int m_index;
    /// <summary>
    /// -1 means no card is chosen. The left and right ids are compared so one card never sits on
    /// both sides.
    /// </summary>
    int m_curLeftCardId = -1;
    int m_curRightCardId = -1;
    /// <summary>
    /// Side item ids, -1 when empty, set by Init and the stat Apply methods.
    /// </summary>
    int m_leftItemId;
    int m_rightItemId;
    /// <summary>
    /// Three middle slots: 0 holds the passive item, 1 the percentage item that the start button
    /// requires, and 2 the time-reduce item; -1 marks an empty slot.
    /// </summary>
    List<int> m_middleItemIds = new List<int>();

    /// <summary>
    /// Entry 0 is the left card icon and entry 1 the right card icon.
    /// </summary>
    public List<BindAtlasLoader> m_cardIcons;
    /// <summary>
    /// Entries 0 and 1 are the side items, 2 the passive slot, 3 the percentage slot and 4 the time
    /// slot.
    /// </summary>
    public List<BindAtlasLoader> m_itemIcons;
    /// <summary>
    /// Entry 0 shows the card generation; entry m for m ≥ 1 shows ability parameter m - 1.
    /// </summary>
    public List<SpriteNumberEx> m_leftStats;
    public List<SpriteNumberEx> m_rightStats;
    /// <summary>
    /// Entries 0, 1 and 2 show the card's name, race and passive description.
    /// </summary>
    public List<SetLabelString> m_leftNameRaceAndPassive;
    public List<SetLabelString> m_rightNameRaceAndPassive;
    /// <summary>
    /// Entry 0 is lit by a TEMPLATE_KEEP rule and entry 1 by PASSIVE_KEEP. Entry n ≥ 2 is lit when
    /// a rule's result type equals n - 2.
    /// </summary>
    public List<GameObject> m_leftLockObj;
    public List<GameObject> m_rightLockObj;
    /// <summary>
    /// Entry 0 shows the MIN rule value of the percentage item and entry 1 its MAX value.
    /// </summary>
    public List<SpriteNumberEx> m_pcts;
    public SpriteTime m_time;
    public SpriteNumberEx m_cost;
    public UIButton m_btnStart;
    public SetLabelString m_btnLabel;
    /// <summary>
    /// Index 0 is shown after Init, index 1 when a reviewed combine has expired, and index 2 while
    /// it is still running.
    /// </summary>
    public DesName[] btnLabelName;

	void Start () {
        
	}

    void OnDestroy()
    {
        m_roomMgr = null;
        m_cardBagMgr = null;
        m_cardBagFilter = null;

        m_cardIcons.Clear();
        m_cardIcons = null;

        m_itemIcons.Clear();
        m_itemIcons = null;

        m_leftStats.Clear();
        m_leftStats = null;

        m_rightStats.Clear();
        m_rightStats = null;

        m_leftNameRaceAndPassive.Clear();
        m_leftNameRaceAndPassive = null;
        m_rightNameRaceAndPassive.Clear();
        m_rightNameRaceAndPassive = null;

        m_pcts.Clear();
        m_pcts = null;

        m_time = null;
        m_cost = null;
        m_btnStart = null;
        m_btnLabel = null;
        btnLabelName = null;
    }

    /// <summary>
    /// Resets every slot to empty for a new combine. Ids go to -1, the three middle slots to -1,
    /// icons to the null icon, numbers and labels to zero or empty, and the timer to the full
    /// Define.CombineTimeMin minutes. The start button stays disabled until CheckBtnStat enables
    /// it.
    /// </summary>
    void Init()
    {
        m_index = 0;
        m_curLeftCardId = -1;
        m_curRightCardId = -1;
        m_leftItemId = -1;
        m_rightItemId = -1;
        m_middleItemIds.Clear();
        // The three entries must exist before ApplyPassive, ApplyParamValue or ApplyReduceTime
        // index into the list.
        for (int m = 0; m < 3; ++m)
        {
            m_middleItemIds.Add(-1);
        }
        expire = System.DateTime.MinValue;

        foreach (var iter in m_cardIcons)
        {
            iter.LoadedBindAtlas(UICommon.GetNullIconDes());
        }
        foreach (var iter in m_itemIcons)
        {
            iter.LoadedBindAtlas(UICommon.GetNullIconDes());
        }

        foreach (var iter in m_leftStats)
        {
            iter.Number = 0;
        }

        foreach (var iter in m_rightStats)
        {
            iter.Number = 0;
        }

        foreach (var iter in m_leftNameRaceAndPassive)
        {
            iter.SetUp(TextCategory.SystemMsg, string.Empty);
        }
        foreach (var iter in m_rightNameRaceAndPassive)
        {
            iter.SetUp(TextCategory.SystemMsg, string.Empty);
        }

        foreach (var iter in m_pcts)
        {
            iter.Number = 0;
        }

        // Minutes are converted to seconds; for example, 30 minutes would show 1800.
        m_time.TotalSecond = Define.CombineTimeMin * 60;
        m_cost.Number = 0;
        m_btnStart.isEnabled = false;
        m_btnLabel.SetUp(btnLabelName[0]);
    }

    /// <summary>
    /// Opens the editor for an empty slot. Init resets everything, then m_bActive is cleared so the
    /// pickers become usable.
    /// </summary>
    public void ShowCombine(int a_index)
    {
        Init();
        // This is assigned after Init, which zeroes m_index.
        m_index = a_index;
        m_bActive = false;
    }

    /// <summary>
    /// Shows a running combine read-only. Both cards and both side items are filled without closing
    /// any picker, then the middle slots are rebuilt from the packet.
    /// </summary>
    public void ShowCombine(RoomPacket a_packet)
    {
        // This is set first so that ApplyReduceTime below does not recompute the timer from the
        // item's rule.
        m_bActive = true;
        m_index = a_packet.id;
        ApplyLeftCard(CardManager.Ins.GetCard(a_packet.left), false);
        ApplyRightCard(CardManager.Ins.GetCard(a_packet.right), false);
        ApplyLeftStat(a_packet.LItem, false);
        ApplyRightStat(a_packet.RItem, false);
        // The list is reset to three -1 entries and the three middle widgets are cleared, because
        // the packet may leave some slots empty.
        m_middleItemIds.Clear();
        for (int t = 0; t < 3; ++t)
        {
            m_middleItemIds.Add(-1);
        }
        ApplyPassive(-1, false);
        ApplyParamValue(-1, false);
        ApplyReduceTime(-1, false);
        // Each non-negative middle id is routed by its item template's value: 3 goes to the
        // passive slot, 0 to the percentage slot and 1 to the time slot. Other values are ignored,
        // and a later id with the same value overwrites an earlier one.
        for (int m = 0; m < a_packet.MItem.Count; ++m)
        {
            if (a_packet.MItem[m] >= 0)
            {
                var at = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(a_packet.MItem[m]);
                switch(at.value)
                {
                    case 3:
                        {
                            ApplyPassive(a_packet.MItem[m], false);
                        }
                        break;
                    case 0:
                        {
                            ApplyParamValue(a_packet.MItem[m], false);
                        }
                        break;
                    case 1:
                        {
                            ApplyReduceTime(a_packet.MItem[m], false);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        // If the date fails to parse, TryParse leaves expire at DateTime.MinValue, so the timer
        // shows 0 and the label becomes btnLabelName[1].
        System.DateTime.TryParse(a_packet.expireDate, out expire);
        // Remaining seconds, clamped at 0; an expiry 90 seconds after Now shows 90.
        m_time.TotalSecond = expire >= TempDataManager.Ins.Now ? (int)(expire - TempDataManager.Ins.Now).TotalSeconds : 0;
        m_btnStart.isEnabled = true;
        // At or past expiry the label is btnLabelName[1]; otherwise it is btnLabelName[2]. In
        // review mode the button is enabled either way.
        m_btnLabel.SetUp(expire <= TempDataManager.Ins.Now ? btnLabelName[1] : btnLabelName[2]);
    }

    /// <summary>
    /// Returns RoomManager to the room list without sending anything.
    /// </summary>
    public void HideCombine()
    {
        m_roomMgr.OnCombineReturn();
    }

    /// <summary>
    /// 出撃按钮 
    /// </summary>
    public void OnClickStart()
    {
        // In review mode this finishes the room. The flag tells RoomManager whether the combine is
        // still running, in which case it asks before spending coin.
        if (m_bActive)
        {
            m_roomMgr.OnClickFinish(m_index, TempDataManager.Ins.Now < expire);
        }
        else
        {
            // Does nothing unless both cards and the percentage item are chosen, matching the card
            // and item part of CheckBtnStat.
            if (m_middleItemIds[1] < 0 || m_curLeftCardId < 0 || m_curRightCardId < 0)
                return;
            CombineRequest request = new CombineRequest();
            request.index = m_index;
            request.LeftID = m_curLeftCardId;
            request.RightID = m_curRightCardId;
            request.LItems = new List<int>();
            // Side items are sent as lists with zero or one element.
            if (m_leftItemId >= 0)
                request.LItems.Add(m_leftItemId);
            request.RItems = new List<int>();
            if (m_rightItemId >= 0)
                request.RItems.Add(m_rightItemId);
            // All three middle slots are sent, including -1 for empty ones.
            request.MItems = m_middleItemIds;
            UnityWebRequest.Instance.Post<CombineRequest>(request, true);
        }
        // Both branches return to the room list right away, without waiting for a server reply.
        m_roomMgr.OnCombineReturn();
    }

    /// <summary>
    /// 选择左卡牌
    /// </summary>
    public void OnClickLeftCard()
    {
        // Opens the card bag as an outside single-card picker. A pick routes to
        // OnClickLeftCardReturn and a cancel to OnClickLeftCardCancel.
        if (m_bActive)
            return;
        m_cardBagMgr.m_bOuter = true;
        m_cardBagMgr.m_bOuterMulti = false;
        m_cardBagMgr.mOuterClickEvent = OnClickLeftCardReturn;
        m_cardBagMgr.mOuterCanelEvent = OnClickLeftCardCancel;

        m_cardBagMgr.OnEnterPanel(true);
        m_cardBagFilter.Toggle(CardFilterType.Full, 0, true);

        m_cardBagMgr.m_cancelBtnObj.SetActive(true);
        m_cardBagMgr.m_exitBtnObj.SetActive(false);

        // These cards are marked Stat_InUse: the card already on the right side and every card
        // whose flag has bit 32 set.
        List<int> ids = new List<int>();
        if (m_curRightCardId >= 0)
        {
            ids.Add(m_curRightCardId);
        }
        List<CardPacket> findList = CardManager.Ins.GetCards().FindAll((content) =>
            {
                return (content.flag & 32) > 0;
            });
        foreach (var iter in findList)
        {
            ids.Add(iter.id);
        }
        m_cardBagMgr.SetState(CardBagStat.Stat_InUse, ids, false, false);
        m_cardBagMgr.SetState(CardBagStat.Stat_ShowReplace, null, true, true);
        m_cardBagMgr.m_selfAniCallback.Execute();
    }

    /// <summary>
    /// CardBagManager calls this when a card is picked. Passing true makes ApplyLeftCard close the
    /// picker first.
    /// </summary>
    public void OnClickLeftCardReturn(CardPacket a_packet)
    {
        ApplyLeftCard(a_packet, true);
    }

    /// <summary>
    /// Undoes what OnClickLeftCard set on the card bag. It clears the three state markings,
    /// restores the exit button, detaches both callbacks and resets the filter type, then runs this
    /// panel's callback.
    /// </summary>
    public void OnClickLeftCardCancel()
    {
        m_cardBagMgr.SetState(CardBagStat.Stat_InUse, null, true, false);
        m_cardBagMgr.SetState(CardBagStat.Stat_ShowRemove, null, true, false);
        m_cardBagMgr.SetState(CardBagStat.Stat_ShowReplace, null, true, false);
        m_cardBagMgr.m_bOuter = false;
        m_cardBagMgr.m_cancelBtnObj.SetActive(false);
        m_cardBagMgr.m_exitBtnObj.SetActive(true);
        m_cardBagMgr.mOuterClickEvent -= OnClickLeftCardReturn;
        m_cardBagMgr.mOuterCanelEvent -= OnClickLeftCardCancel;
        m_cardBagMgr.m_filterType = CardBagManager.CardBagFilterType.RankFull;

        m_selfAniCallback.Execute();
    }

    /// <summary>
    /// Fills the left widgets from the card's player template, passive skill template and
    /// attributes. With a_bAni the picker is closed first; ShowCombine passes false because no
    /// picker is open there.
    /// </summary>
    void ApplyLeftCard(CardPacket a_packet, bool a_bAni = true)
    {
        if (a_bAni)
            OnClickLeftCardCancel();
        m_curLeftCardId = a_packet.id;
        var card = CardManager.Ins.GetCard(m_curLeftCardId);
        var template = card.GetPlayerTemplate();
        m_cardIcons[0].LoadedBindAtlas(UICommon.generateCharAtlasByID(template.m_iconImage), template.m_iconImage.ToString());
        m_leftNameRaceAndPassive[0].SetUp(template.m_name);
        m_leftNameRaceAndPassive[1].SetUp((DesName)UICommon.GetIconDes(template.m_race));
        var passive = card.GetPSkillTemplate();
        m_leftNameRaceAndPassive[2].SetUp((DesName)passive.m_desc);
        CharAttr attr = card.GetCharAttr();
        m_leftStats[0].Number = card.generation;
        // Stat m reads ability parameter m - 1, so m_leftStats[3] shows Param[2]. Null entries are
        // skipped.
        for (int m = 1; m < m_leftStats.Count; ++m)
        {
            if (m_leftStats[m] != null)
            {
                m_leftStats[m].Number = attr.SelfAbility.Param[m - 1];
            }
        }
        // If the new left card is the one already on the right, the right side is cleared.
        if (m_curLeftCardId == m_curRightCardId && m_curLeftCardId >= 0)
            ClearRightCard();
        // Recomputes the cost and the start-button state.
        CheckBtnStat();
    }

    /// <summary>
    /// Empties the left side without calling CheckBtnStat; ApplyRightCard calls it afterwards.
    /// </summary>
    void ClearLeftCard()
    {
        m_curLeftCardId = -1;
        m_cardIcons[0].LoadedBindAtlas(UICommon.GetNullIconDes());
        foreach (var iter in m_leftStats)
        {
            iter.Number = 0;
        }
        foreach (var iter in m_leftNameRaceAndPassive)
        {
            iter.SetUp(TextCategory.SystemMsg, string.Empty);
        }
    }

    /// <summary>
    /// 选择右卡牌
    /// </summary>
    public void OnClickRightCard()
    {
        if (m_bActive)
            return;
        m_cardBagMgr.m_bOuter = true;
        m_cardBagMgr.mOuterClickEvent = OnClickRightCardReturn;
        m_cardBagMgr.mOuterCanelEvent = OnClickRightCardCancel;
        m_cardBagMgr.OnEnterPanel(true);
        m_cardBagFilter.Toggle(CardFilterType.Full, 0, true);

        m_cardBagMgr.m_cancelBtnObj.SetActive(true);
        m_cardBagMgr.m_exitBtnObj.SetActive(false);
        List<int> ids = new List<int>();
        if (m_curLeftCardId >= 0)
        {
            ids.Add(m_curLeftCardId);
        }
        List<CardPacket> findList = CardManager.Ins.GetCards().FindAll((content) =>
            {
                return (content.flag & 32) > 0;
            });
        foreach (var iter in findList)
        {
            ids.Add(iter.id);
        }
        m_cardBagMgr.SetState(CardBagStat.Stat_InUse, ids, false, false);
        m_cardBagMgr.SetState(CardBagStat.Stat_ShowReplace, null, true, true);
        m_cardBagMgr.m_selfAniCallback.Execute();
    }

    public void OnClickRightCardReturn(CardPacket a_packet)
    {
        ApplyRightCard(a_packet, true);
    }

    /// <summary>
    /// Restores the card bag after the right-side picker closes, as OnClickLeftCardCancel does for
    /// the left.
    /// </summary>
    public void OnClickRightCardCancel()
    {
        m_cardBagMgr.SetState(CardBagStat.Stat_InUse, null, true, false);
        m_cardBagMgr.SetState(CardBagStat.Stat_ShowRemove, null, true, false);
        m_cardBagMgr.SetState(CardBagStat.Stat_ShowReplace, null, true, false);
        m_cardBagMgr.m_bOuter = false;
        m_cardBagMgr.m_cancelBtnObj.SetActive(false);
        m_cardBagMgr.m_exitBtnObj.SetActive(true);
        m_cardBagMgr.mOuterClickEvent -= OnClickLeftCardReturn;
        m_cardBagMgr.mOuterCanelEvent -= OnClickRightCardCancel;
        m_cardBagMgr.m_filterType = CardBagManager.CardBagFilterType.RankFull;

        m_selfAniCallback.Execute();
    }

    /// <summary>
    /// Works like ApplyLeftCard using icon 1 and the right widgets. A card already on the left
    /// clears the left side instead.
    /// </summary>
    void ApplyRightCard(CardPacket a_packet, bool a_bAni = true)
    {
        if (a_bAni)
            OnClickRightCardCancel();
        m_curRightCardId = a_packet.id;
        var card = CardManager.Ins.GetCard(m_curRightCardId);
        var template = card.GetPlayerTemplate();
        m_cardIcons[1].LoadedBindAtlas(UICommon.generateCharAtlasByID(template.m_iconImage), template.m_iconImage.ToString());
        m_rightNameRaceAndPassive[0].SetUp(template.m_name);
        m_rightNameRaceAndPassive[1].SetUp((DesName)UICommon.GetIconDes(template.m_race));
        var passive = card.GetPSkillTemplate();
        m_rightNameRaceAndPassive[2].SetUp((DesName)passive.m_desc);

        CharAttr attr = card.GetCharAttr();
        m_rightStats[0].Number = card.generation;
        for (int m = 1; m < m_rightStats.Count; ++m)
        {
            if (m_rightStats[m] != null)
            {
                m_rightStats[m].Number = attr.SelfAbility.Param[m - 1];
            }
        }
        if (m_curLeftCardId == m_curRightCardId && m_curRightCardId >= 0)
            ClearLeftCard();
        CheckBtnStat();
    }

    /// <summary>
    /// Empties the right side; ApplyLeftCard calls CheckBtnStat afterwards.
    /// </summary>
    void ClearRightCard()
    {
        m_curRightCardId = -1;
        m_cardIcons[1].LoadedBindAtlas(UICommon.GetNullIconDes());
        foreach (var iter in m_rightStats)
        {
            iter.Number = 0;
        }
        foreach (var iter in m_rightNameRaceAndPassive)
        {
            iter.SetUp(TextCategory.SystemMsg, string.Empty);
        }
    }

    /// <summary>
    /// 选择左装备
    /// </summary>
    public void OnClickLeftStat()
    {
        if (m_bActive)
            return;

        m_bagMgr.m_outerUseEvent = OnClickLeftStatReturn;
        if (m_middleItemIds[0] <= 0)
        {
            m_bagMgr.ApplyCombineItems(20, m_rightItemId);
        }
        else
        {
            m_bagMgr.ApplyCombineItems(4, m_rightItemId);
        }
        m_bagMgr.m_selfAniCallback.Execute();
    }

    public void OnClickLeftStatReturn(int a_id)
    {
        ApplyLeftStat(a_id, true);
    }

    /// <summary>
    /// Stores the left item, shows its icon and lights the left lock markers from the item's
    /// combine rules. An id below 0 shows the null icon.
    /// </summary>
    void ApplyLeftStat(int a_id, bool a_bAni = true)
    {
        m_leftItemId = a_id;
        if (a_bAni)
            m_selfAniCallback.Execute();
        // Lock markers are hidden first so that only the new item's rules show.
        for (int m = 0; m < m_rightLockObj.Count; ++m)
        {
            m_leftLockObj[m].SetActive(false);
        }

        if (m_leftItemId >= 0)
        {
            var item = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(m_leftItemId);
            m_itemIcons[0].LoadedBindAtlas(item.Desc);

            // Rules are read only for COMBINE items; each entry of values is a rule id in
            // CombineRuleTemplateStorage.
            if (item.m_itemType == ItemType.COMBINE)
            {
                var ruleStorage = DataManager.instance.GetStorage<CombineRuleTemplateStorage>();
                for (int m = 0; m < item.values.Length; ++m)
                {
                    var rule = ruleStorage.GetAt(item.values[m]);
                    // A result type from 0 to 6 lights marker type + 2 and turns off the other
                    // markers from 2 onward; for example, type 3 lights marker 5. A later rule in
                    // this range overrides an earlier one. PASSIVE_KEEP and TEMPLATE_KEEP only
                    // switch markers 1 and 0 on.
                    if ((int)rule.m_resultType >= 0 && (int)rule.m_resultType <= 6)
                    {
                        for (int n = 2; n < m_rightLockObj.Count; ++n)
                        {
                            m_leftLockObj[n].SetActive((int)rule.m_resultType == n - 2);
                        }
                    }
                    else if (rule.m_resultType == CombineRuleResult.PASSIVE_KEEP)
                    {
                        m_leftLockObj[1].SetActive(true);
                    }
                    else if (rule.m_resultType == CombineRuleResult.TEMPLATE_KEEP)
                    {
                        m_leftLockObj[0].SetActive(true);
                    }
                }
            }
        }
        else
        {
            m_itemIcons[0].LoadedBindAtlas(UICommon.GetNullIconDes());
        }
    }

    /// <summary>
    /// 选择右装备
    /// </summary>
    public void OnClickRightStat()
    {
        if (m_bActive)
            return;
        m_bagMgr.m_outerUseEvent = OnClickRightStatReturn;
        if (m_middleItemIds[0] <= 0)
        {
            m_bagMgr.ApplyCombineItems(20, m_leftItemId);
        }
        else
        {
            m_bagMgr.ApplyCombineItems(4, m_leftItemId);
        }
        m_bagMgr.m_selfAniCallback.Execute();
    }

    public void OnClickRightStatReturn(int a_id)
    {
        ApplyRightStat(a_id, true);
    }

    /// <summary>
    /// Applies the right item the same way ApplyLeftStat applies the left one, using icon 1 and
    /// m_rightLockObj.
    /// </summary>
    void ApplyRightStat(int a_id, bool a_bAni = true)
    {
        m_rightItemId = a_id;
        if (a_bAni)
            m_selfAniCallback.Execute();

        for (int m = 0; m < m_rightLockObj.Count; ++m)
        {
            m_rightLockObj[m].SetActive(false);
        }
        if (m_rightItemId >= 0)
        {
            var item = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(m_rightItemId);
            m_itemIcons[1].LoadedBindAtlas(item.Desc);
            if (item.m_itemType == ItemType.COMBINE)
            {
                var ruleStorage = DataManager.instance.GetStorage<CombineRuleTemplateStorage>();
                for (int m = 0; m < item.values.Length; ++m)
                {
                    var rule = ruleStorage.GetAt(item.values[m]);
                    if ((int)rule.m_resultType >= 0 && (int)rule.m_resultType <= 6)
                    {
                        for (int n = 2; n < m_rightLockObj.Count; ++n)
                        {
                            m_rightLockObj[n].SetActive((int)rule.m_resultType == n - 2);
                        }
                    }
                    else if (rule.m_resultType == CombineRuleResult.PASSIVE_KEEP)
                    {
                        m_rightLockObj[1].SetActive(true);
                    }
                    else if (rule.m_resultType == CombineRuleResult.TEMPLATE_KEEP)
                    {
                        m_rightLockObj[0].SetActive(true);
                    }
                }
            }
        }
        else
        {
            m_itemIcons[1].LoadedBindAtlas(UICommon.GetNullIconDes());
        }
    }

    /// <summary>
    /// 选择特性
    /// </summary>
    public void OnClickPassive()
    {
        if (m_bActive)
            return;
        if (m_leftItemId > 0)
        {
            var item = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(m_leftItemId);
            if (item.value == 4)
                return;
        }
        if (m_rightItemId > 0)
        {
            var item = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(m_rightItemId);
            if (item.value == 4)
                return;
        }
        m_bagMgr.m_outerUseEvent = OnClickPassiveReturn;
        m_bagMgr.ApplyCombineItems(8, -1);
        m_bagMgr.m_selfAniCallback.Execute();
    }

    public void OnClickPassiveReturn(int a_id)
    {
        ApplyPassive(a_id, true);
    }

    /// <summary>
    /// Sets middle slot 0 and its icon, m_itemIcons[2]. No rule is read, and CheckBtnStat is not
    /// called because this slot does not affect the button.
    /// </summary>
    void ApplyPassive(int a_id, bool a_bAni = true)
    {
        m_middleItemIds[0] = a_id;
        if (a_bAni)
            m_selfAniCallback.Execute();

        if (m_middleItemIds[0] >= 0)
        {
            var item = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(m_middleItemIds[0]);
            m_itemIcons[2].LoadedBindAtlas(item.Desc);
        }
        else
        {
            m_itemIcons[2].LoadedBindAtlas(UICommon.GetNullIconDes());
        }
    }

    /// <summary>
    /// 选择百分比
    /// </summary>
    public void OnClickParamValue()
    {
        if (m_bActive)
            return;
        m_bagMgr.m_outerUseEvent = OnClickParamValueReturn;
        m_bagMgr.ApplyCombineItems(1, -1);
        m_bagMgr.m_selfAniCallback.Execute();
    }

    public void OnClickParamValueReturn(int a_id)
    {
        ApplyParamValue(a_id, true);
    }

    /// <summary>
    /// Sets middle slot 1, the only middle slot the start button requires. Its rules set the MIN
    /// and MAX percentages in m_pcts.
    /// </summary>
    void ApplyParamValue(int a_id, bool a_bAni = true)
    {
        m_middleItemIds[1] = a_id;
        if (a_bAni)
            m_selfAniCallback.Execute();

        if (m_middleItemIds[1] >= 0)
        {
            var item = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(m_middleItemIds[1]);
            m_itemIcons[3].LoadedBindAtlas(item.Desc);
            var ruleStorage = DataManager.instance.GetStorage<CombineRuleTemplateStorage>();
            // If several rules give MIN or MAX, the last one wins; rules of other types are
            // ignored.
            for (int m = 0; m < item.values.Length; ++m)
            {
                var rule = ruleStorage.GetAt(item.values[m]);
                switch (rule.m_resultType)
                {
                    case CombineRuleResult.MIN:
                        m_pcts[0].Number = rule.m_resultValue;
                        break;
                    case CombineRuleResult.MAX:
                        m_pcts[1].Number = rule.m_resultValue;
                        break;
                    default:
                        break;
                }
            }           
        }
        else
        {
            m_itemIcons[3].LoadedBindAtlas(UICommon.GetNullIconDes());
            // Emptying the slot zeroes both percentages.
            m_pcts[0].Number = 0;
            m_pcts[1].Number = 0;
        }
        // The button can switch off here once slot 1 is empty.
        CheckBtnStat();
    }

    /// <summary>
    /// 选择缩短时间
    /// </summary>
    public void OnClickReduceTime()
    {
        if (m_bActive)
            return;
        m_bagMgr.m_outerUseEvent = OnClickReduceTimeReturn;
        m_bagMgr.ApplyCombineItems(2, -1);
        m_bagMgr.m_selfAniCallback.Execute();
    }

    public void OnClickReduceTimeReturn(int a_id)
    {
        ApplyReduceTime(a_id, true);
    }

    /// <summary>
    /// Sets middle slot 2 and its icon. While editing, a TIME_REDUCE rule shortens the shown timer.
    /// </summary>
    void ApplyReduceTime(int a_id, bool a_bAni = true)
    {
        m_middleItemIds[2] = a_id;
        if (a_bAni)
            m_selfAniCallback.Execute();

        if (m_middleItemIds[2] >= 0)
        {
            var item = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(m_middleItemIds[2]);
            m_itemIcons[4].LoadedBindAtlas(item.Desc);
            // In review mode the timer already shows the server expiry, so it is left alone.
            if (!m_bActive)
            {
                var ruleStorage = DataManager.instance.GetStorage<CombineRuleTemplateStorage>();
                for (int m = 0; m < item.values.Length; ++m)
                {
                    var rule = ruleStorage.GetAt(item.values[m]);
                    if (rule.m_resultType == CombineRuleResult.TIME_REDUCE)
                    {
                        // For example, a CombineTimeMin of 30 and a rule value of 10 give (30 -
                        // 10) * 60 = 1200 seconds.
                        m_time.TotalSecond = (Define.CombineTimeMin - rule.m_resultValue) * 60;
                    }
                }
            }
        }
        else
        {
            m_itemIcons[4].LoadedBindAtlas(UICommon.GetNullIconDes());
            // Clearing the slot restores the full duration, but only while editing.
            if (!m_bActive)
            {
                m_time.TotalSecond = Define.CombineTimeMin * 60;
            }
        }
    }

    /// <summary>
    /// In review mode the button is always enabled and the cost is 0.
    /// </summary>
    void CheckBtnStat()
    {
        if (m_bActive)
        {
            m_btnStart.isEnabled = true;
            m_cost.Number = 0;
        }
        else
        {
            // The cost scales with the higher generation of the two chosen cards. Generations 2
            // and 5 with a COMBINE_COST_BASE of 100 cost (5 + 1) * 100 = 600; with no cards the
            // cost is one base unit.
            int gen = 0;
            if (m_curLeftCardId > 0)
            {
                gen = Mathf.Max(gen, (int)CardManager.Ins.GetCard(m_curLeftCardId).generation);
            }
            if (m_curRightCardId > 0)
            {
                gen = Mathf.Max(gen, (int)CardManager.Ins.GetCard(m_curRightCardId).generation);
            }
            m_cost.Number = (gen + 1) * Define.COMBINE_COST_BASE;
            // Start requires the percentage item, both cards and enough GAME coin for the shown
            // cost.
            m_btnStart.isEnabled = m_middleItemIds[1] >= 0 && m_curLeftCardId >= 0 && m_curRightCardId >= 0 && UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, m_cost.Number);
        }
    }

    /// <summary>
    /// Server expiry of a reviewed combine. It stays DateTime.MinValue while editing, a state in
    /// which OnClickStart does not read it.
    /// </summary>
    System.DateTime expire = System.DateTime.MinValue;

}
