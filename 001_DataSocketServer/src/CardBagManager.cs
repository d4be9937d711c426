/*
 * Runs the card bag screen. It takes the owned cards from CardManager, filters them through
 * m_filter and pushes the same list into every tab's ReuseViews, and it keeps the chosen sort
 * order in TempDataManager. A click on a card either opens the function panel or, when another
 * screen has borrowed the bag as a picker (m_bOuter, m_bOuterMulti), goes to that screen's
 * callbacks. The function panel tracks the current card by m_curId and its neighbours in the first
 * tab's list. A multi-select mode gathers ids in m_curMultiList for selling or for an outer multi
 * callback, marking team, equipped and flagged cards with Stat_InUse. Replies for selling and bag
 * expansion arrive through WebResponseDispatcher handlers that are registered in Start and removed
 * in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class CardBagManager : ReuseListBoard<CardView, CardPacket>
{
    public enum CardBagFilterType
    {
        Normal,
        RankFull
    }

    [HideInInspector]
    public CardBagFilterType m_filterType;

    #region CL
    public GameObject m_functionPanel;
    public GameObject[] m_lockObj;
    public GameObject m_mapTip;
    public GameObject m_cancelBtnObj;
    public GameObject m_exitBtnObj;
    public GameObject[] m_normalObj;
    public GameObject[] m_outerNormalObj;
    public GameObject[] m_multiObj;
    public GameObject[] m_normalSellObj;
    public GameObject m_teamCostObj;
    public BindAtlasLoader[] m_functionIcon;
    public SpriteNumberEx[] m_functionLevel;
    public SpriteNumberEx[] m_functionPlus;
    public SpriteNumberEx m_functionGeneration;
    public CardInfoManager m_cardInfo;
    public CardBagFilter m_filter;
    public SpriteNumberEx m_curMultiNumber;
    public SpriteNumberEx m_maxMultiNumber;
    public SpriteNumberEx m_curPriceNumber;
    public SpriteNumberEx m_cardSize;
    public SpriteNumberEx m_curSize;
    public SpriteNumberEx m_curTeamCostNumber;
    public SpriteNumberEx m_maxTeamCostNumber;
    public UIButton m_multiBtn;
    public List<UIButton> m_functionButton;
    public UILabel m_functionRankUpLabel;

    public EventDelegate m_selfAniCallback;
    public EventDelegate m_selfAniForFunctionPanelCallback;

    /// <summary>
    /// -1 means no current card. UpdateFunctionState does nothing unless this is positive and
    /// CardManager still has the card.
    /// </summary>
    int m_curId = -1;
    /// <summary>
    /// Position of the current card in ReuseViews[0].m_list. It picks the previous and next
    /// neighbour icons and is the base that OnFuncPre and OnFuncNext step from.
    /// </summary>
    int m_curCardIndex;
    /// <summary>
    /// Card count seen at the last UpdateMapTip; a rise above it shows m_mapTip.
    /// </summary>
    int m_cacheCardCount;
    CardPacket m_curPacket;

    /// <summary>
    /// Ids ticked in multi-select. OnMultiToggle and OnResetMulti keep the price total and counters
    /// in step with this list.
    /// </summary>
    List<int> m_curMultiList;
    /// <summary>
    /// True while the multi-select UI is shown, whether for the bag's own selling or for an outer
    /// pick; Sell() flips it.
    /// </summary>
    bool m_bMulti;

    public UIWarningMsg m_cardExpandSuccessMsg;
    public UIWarningMsg m_expandCardCheckMsg;
    public UIWarningMsg m_expandCardNotEnoughMsg;
    public UIWarningMsg m_expandCardLimitMsg;
    public UIWarningMsg m_sellCardCheckMsg;
    public UIWarningMsg m_sellCardSuccessMsg;
    public UIWarningMsg m_sellCardFailsMsg;
    public UIWarningMsg m_skFullsMsg;

    /// <summary>
    /// These callbacks let a caller reuse the bag as a picker. With m_bOuter set, clicks go to
    /// mOuterClickEvent instead of the function panel; with m_bOuterMulti set, OnSell hands the
    /// selection to mOuterMultiClickEvent. ClearOuter resets all of them.
    /// </summary>
    public delegate void CancelEvent();
    public delegate void ClickEvent(CardPacket a_packet);
    public delegate void MultiClickEvent(List<int> a_list);

    [HideInInspector]
    public CancelEvent mOuterCanelEvent;
    [HideInInspector]
    public ClickEvent mOuterClickEvent;
    [HideInInspector]
    public bool m_bOuter;
    [HideInInspector]
    public MultiClickEvent mOuterMultiClickEvent;
    [HideInInspector]
    public bool m_bOuterMulti;
    /// <summary>
    /// In outer multi mode, the exact number of picks needed before the multi button enables; 0
    /// accepts any count.
    /// </summary>
    [HideInInspector]
    public int m_multiNeed = Define.MAX_MULTI_SELECT;

    #endregion

    // Use this for initialization
    void Start()
    {
        m_curMultiList = new List<int>();

        // register event
        EventDelegate.Add(CardManager.Ins.onQueryCard, OnQueryCard);
        EventDelegate.Add(UserProfileManager.Ins.onSyncParam, UpdateBagSize);

        // Server replies for expansion and selling are routed by response name, and the same names
        // are unregistered in OnDestroy.
        WebResponseDispatcher.Register("ExpandCardSizeResponse", HandleBagSizeResponse);
        WebResponseDispatcher.Register("SellCardResponse", HandleSellCardResponse);

        Init();
        InitEvent();

        // The count is cached before the first OnQueryCard, so UpdateMapTip sees no growth and the
        // tip is not shown for cards already owned when the screen opens.
        m_cacheCardCount = CardManager.Ins.GetCards().Count;

        OnQueryCard();
        // Sets the capacity, then recolours the size counter against the m_curSize that
        // OnQueryCard just filled in.
        UpdateBagSize();

        // Restores the sort column and direction saved by AfterSort, so the list opens in the
        // order last chosen.
        ReuseViews[m_curTagIndex].ForceSetReverse(TempDataManager.Ins.CardSortIndex, TempDataManager.Ins.CardSortReverse);
        SortIndex(TempDataManager.Ins.CardSortIndex, false);

        Views[0].SetActive(true);
        Tab("0");
    }

    public override void OnDestroy()
    {
        m_curMultiList.Clear();
        m_curMultiList = null;
        m_functionPanel = null;
        m_cancelBtnObj = null;
        m_exitBtnObj = null;
        m_lockObj = null;
        m_mapTip = null;
        m_curMultiNumber = null;
        m_maxMultiNumber = null;
        m_curPriceNumber = null;
        m_cardSize = null;
        m_curTeamCostNumber = null;
        m_maxTeamCostNumber = null;
        mOuterCanelEvent = null;
        mOuterClickEvent = null;
        mOuterMultiClickEvent = null;
        m_functionIcon = null;
        m_functionLevel = null;
        m_functionGeneration = null;
        m_functionPlus = null;
        m_cardInfo = null;
        m_filter = null;
        m_multiBtn = null;
        m_functionButton.Clear();
        m_functionButton = null;
        m_selfAniCallback.Clear();
        m_selfAniCallback = null;
        m_expandCardCheckMsg = null;
        m_expandCardNotEnoughMsg = null;
        m_sellCardCheckMsg = null;
        m_sellCardSuccessMsg = null;
        m_sellCardFailsMsg = null;
        m_normalObj = null;
        m_multiObj = null;
        m_normalSellObj = null;
        m_outerNormalObj = null;
        m_teamCostObj = null;
        m_functionRankUpLabel = null;

        // unregister event
        EventDelegate.Remove(CardManager.Ins.onQueryCard, OnQueryCard);
        EventDelegate.Remove(UserProfileManager.Ins.onSyncParam, UpdateBagSize);

        WebResponseDispatcher.UnRegister("ExpandCardSizeResponse", HandleBagSizeResponse);
        WebResponseDispatcher.UnRegister("SellCardResponse", HandleSellCardResponse);

        // Detaches this object's handlers from each tab view before the base cleanup runs.
        for(int i = 0; i < TagCount; ++i)
        {
            ReuseViews[i].mClickEvent -= OnBtnClick;
            ReuseViews[i].mHoldEvent -= OnBtnHold;
            ReuseViews[i].mMultiEvent -= OnMultiToggle;
            ReuseViews[i].mResetMultiEvent -= OnResetMulti;
        }

        base.OnDestroy();
    }

    public override void CustomTab(int a_index)
    {
    }

    /// <summary>
    /// Stores the sort choice so Start can restore it next time.
    /// </summary>
    protected override void AfterSort(int a_index, bool a_bReverse)
    {
        TempDataManager.Ins.CardSortIndex = a_index;
        TempDataManager.Ins.CardSortReverse = a_bReverse;
    }

    /// <summary>
    /// Resets the bag each time it is shown: the function panel and map tip close, the Full and
    /// Template filters are cleared, and any outer picker settings are dropped unless a_bNotClear
    /// is true. Pass true when the caller has set m_bOuter or the outer callbacks just before
    /// entering.
    /// </summary>
    public void OnEnterPanel(bool a_bNotClear = false)
    {
        m_functionPanel.SetActive(false);
        m_mapTip.SetActive(false);
        m_filter.Toggle(CardFilterType.Full, 0, false);
        m_filter.Toggle(CardFilterType.Template, 0, false);

        if (!a_bNotClear)
            ClearOuter();
        for(int i = 0; i < TagCount; ++i)
        {
            ReuseViews[i].ClearState();
        }
        OnQueryCard();
        // CancelMulti runs after ClearOuter because it reads m_bOuter to choose between
        // m_normalObj and m_outerNormalObj.
        CancelMulti();
        SetState(CardBagStat.Stat_InTeam, TeamManager.Ins.GetCardIdInTeam());
    }

    public void OnClosePanel()
    {
        m_functionPanel.SetActive(false);
        ClearOuter();
    }

    /// <summary>
    /// Returns the bag to stand-alone mode. The callbacks are dropped, the exit button replaces
    /// cancel, the team cost is hidden, and every view's multi-select limit goes back to
    /// Define.MAX_MULTI_SELECT.
    /// </summary>
    public void ClearOuter()
    {
        m_bOuter = false;
        m_bOuterMulti = false;
        mOuterCanelEvent = null;
        mOuterClickEvent = null;
        mOuterMultiClickEvent = null;
        m_cancelBtnObj.SetActive(false);
        m_exitBtnObj.SetActive(true);
        m_teamCostObj.SetActive(false);
        m_multiNeed = Define.MAX_MULTI_SELECT;
        for (int i = 0; i < TagCount; ++i)
        {
            ReuseViews[i].SetMultiSelectMax(m_multiNeed);
        }
        m_filterType = CardBagFilterType.Normal;
    }

    void OnQueryCard()
    {
        // Card data may not be synced yet. The method is also registered on CardManager's
        // onQueryCard, so a later event refills the views.
        if (!CardManager.Ins.IsSync)
            return;

        FilterAndApply();
        UpdateFunctionState();
        UpdateMapTip();
        UpdateSortArrow();
        m_curSize.Number = CardManager.Ins.GetCards().Count;
        // The count turns red when the bag holds more cards than its capacity, e.g. 61 cards
        // against a capacity of 60.
        m_cardSize.Color = m_curSize.Number > m_cardSize.Number ? Color.red : Color.white;
    }

    public void FilterAndApply()
    {
        // One filtered list feeds all tabs, and each tab is re-sorted by the current sort index
        // after Apply.
        List<CardPacket> cards = GetCardsByFilter();
        for (int i = 0; i < TagCount; ++i)
        {
            ReuseViews[i].Apply(cards);
            ReuseViews[i].OnEnable();
            ReuseViews[i].Sort(m_curSortIndex, false);
        }
    }

    public override void TabSort()
    {
        base.TabSort();
        // Each call inverts the animator's Show2 flag, so it alternates. Nothing happens while the
        // animator is inactive or disabled.
        if (m_sortAnimator.isActiveAndEnabled)
            m_sortAnimator.SetBool("Show2", !m_sortAnimator.GetBool("Show2"));
    }

    /// <summary>
    /// A handler is added only while the view's event is still null, so a second call does not
    /// subscribe twice.
    /// </summary>
    void InitEvent()
    {
        for (int i = 0; i < TagCount; ++i)
        {
            if (ReuseViews[i].mClickEvent == null)
            {
                ReuseViews[i].mClickEvent += OnBtnClick;
            }
            if (ReuseViews[i].mHoldEvent == null)
            {
                ReuseViews[i].mHoldEvent += OnBtnHold;
            }
            if (ReuseViews[i].mMultiEvent == null)
            {
                ReuseViews[i].mMultiEvent += OnMultiToggle;
            }
            if (ReuseViews[i].mResetMultiEvent == null)
            {
                ReuseViews[i].mResetMultiEvent += OnResetMulti;
            }
        }
    }

    List<CardPacket> GetCardsByFilter()
    {
        // m_filter.GetCards is the predicate, and cards it rejects are left out of every tab.
        return CardManager.Ins.GetCards().FindAll(m_filter.GetCards);
    }

    /// <summary>
    /// Keeps the selection, running price and counters consistent as a view ticks or unticks a
    /// card. A repeated tick or untick of the same id is ignored, so ticking id 7 priced 100 twice
    /// adds 100 only once.
    /// </summary>
    public void OnMultiToggle(int a_id, bool a_bToggle, int a_price)
    {
        if (a_bToggle)
        {
            if (!m_curMultiList.Contains(a_id))
            {
                m_curMultiList.Add(a_id);
                m_curPriceNumber.Number += a_price;
            }
        }
        else
        {
            if (m_curMultiList.Contains(a_id))
            {
                m_curMultiList.Remove(a_id);
                m_curPriceNumber.Number -= a_price;
            }
        }


        // In outer multi mode the button needs exactly m_multiNeed picks, or any count when
        // m_multiNeed is 0. With a need of 3, two picks leave it disabled. In other modes one pick
        // is enough.
        if (m_bOuterMulti)
        {
            if (m_curMultiList.Count == m_multiNeed || m_multiNeed == 0)
            {
                m_multiBtn.isEnabled = true;
            }
            else
            {
                m_multiBtn.isEnabled = false;
            }
        }
        else
        {
            if (m_curMultiList.Count > 0)
            {
                m_multiBtn.isEnabled = true;
            }
            else
            {
                m_multiBtn.isEnabled = false;
            }
            m_maxMultiNumber.Number = Define.MAX_MULTI_SELECT;
        }
        m_curMultiNumber.Number = m_curMultiList.Count;
        // The current count turns red once it equals the maximum shown in m_maxMultiNumber.
        if (m_curMultiNumber.Number == m_maxMultiNumber.Number)
        {
            m_curMultiNumber.Color = Color.red;
        }
        else
        {
            m_curMultiNumber.Color = Color.white;
        }
    }

    /// <summary>
    /// The views also raise this through mResetMultiEvent. It clears the ticks in every tab so that
    /// view state and m_curMultiList stay in step.
    /// </summary>
    public void OnResetMulti()
    {
        m_curMultiList.Clear();
        m_multiBtn.isEnabled = false;
        m_curMultiNumber.Number = 0;
        m_curMultiNumber.Color = Color.white;
        m_curPriceNumber.Number = 0;
        for (int i = 0; i < TagCount; ++i)
        {
            ReuseViews[i].ClearToggle();
        }
    }

    /// <summary>
    /// Leaves multi-select entirely: the selection is reset, the multi and sell objects are hidden,
    /// and every view's limit is restored.
    /// </summary>
    public void CancelMulti()
    {
        OnResetMulti();
        m_cancelBtnObj.SetActive(false);
        m_exitBtnObj.SetActive(true);
        foreach (GameObject each in m_multiObj)
        {
            each.SetActive(false);
        }
        foreach (GameObject each in m_normalSellObj)
        {
            each.SetActive(false);
        }
        foreach (GameObject each in m_normalObj)
        {
            // m_normalObj shows in stand-alone use, and m_outerNormalObj shows when a picker
            // caller owns the bag.
            each.SetActive(!m_bOuter);
        }
        foreach (GameObject each in m_outerNormalObj)
        {
            each.SetActive(m_bOuter);
        }
        m_bMulti = false;
        m_multiNeed = Define.MAX_MULTI_SELECT;
        for (int i = 0; i < TagCount; ++i)
        {
            ReuseViews[i].SetMultiSelectMax(m_multiNeed);
        }
    }

    /// <summary>
    /// In outer multi mode the selection goes straight to the caller with no confirmation.
    /// Otherwise a yes/no dialog showing the count leads to SellSure.
    /// </summary>
    public void OnSell()
    {
        if (m_bOuterMulti)
        {
            mOuterMultiClickEvent(m_curMultiList);
        }
        else
        {
            WarningSystem.Instance.ShowWarningMessageYesNo(m_sellCardCheckMsg.title.Name, string.Format(m_sellCardCheckMsg.content.Name, m_curMultiList.Count.ToString()),
                TextCategory.SystemMsg, null, SellSure, null);
        }
    }

    public void SellSure()
    {
        // Clearing the current id makes UpdateFunctionState return early afterwards, since the
        // sold card may be gone.
        m_curId = -1;
        SellCardRequest request = new SellCardRequest();
        request.list = m_curMultiList;
        // The verify field carries the selection count passed through SecretEncrypt.Encrypt.
        request.verify = SecretEncrypt.Encrypt(request.list.Count.ToString());
        UnityWebRequest.Instance.Post(request, true);
    }

    /// <summary>
    /// Switches the bag into a picker with a_max as the limit, turning the multi UI on and every
    /// normal object off. Team members are always marked Stat_InUse. With a_bForSac, so are the
    /// a_curId card, equipped cards, cards with flag bit 0x08, 0x10 or 0x20, and
    /// UserProfileManager's UseCard. Without it, only cards with bit 0x10 are added.
    /// </summary>
    public void OuterMultiSelect(bool a_bForSac, int a_max, int a_curId = 0)
    {
        foreach (GameObject each in m_multiObj)
        {
            each.SetActive(true);
        }
        foreach (GameObject each in m_normalSellObj)
        {
            each.SetActive(false);
        }
        foreach (GameObject each in m_normalObj)
        {
            each.SetActive(false);
        }
        foreach (GameObject each in m_outerNormalObj)
        {
            each.SetActive(false);
        }
        m_bMulti = true;
        m_maxMultiNumber.Number = a_max;

        List<int> tList = new List<int>();

        // Collects the card ids from all Define.TEAM_MAX team slots.
        for (int i = 0; i < Define.TEAM_MAX; ++i)
        {
            tList.AddRange(TeamManager.Ins.GetTeamSlot(i));
        }

        if (a_bForSac)
        {
            CardManager.Ins.GetCards().FindAll(content => content.id == a_curId ||
                (content.eqs.Length > 0 && content.eqs[0] > 0) ||
                ((content.flag & (0x08 | 0x10 | 0x20)) > 0) ||
                content.id == UserProfileManager.Ins.UseCard
                ).ForEach(content => tList.Add(content.id));
        }
        else
        {
            CardManager.Ins.GetCards().FindAll(content => (content.flag & 0x10) > 0).ForEach(content => tList.Add(content.id));
        }

        SetState(CardBagStat.Stat_InUse, tList);

        for (int i = 0; i < TagCount; ++i)
        {
            ReuseViews[i].ClearToggle();
            // Every view then enters multi mode with the new limit.
            ReuseViews[i].SetState(CardBagStat.Stat_Multi, null, true, m_bMulti);
            ReuseViews[i].SetMultiSelectMax(a_max);
        }
    }

    /// <summary>
    /// Toggles the bag's own multi-sell mode and does nothing while an outer caller owns the bag.
    /// </summary>
    public override void Sell()
    {
        if (m_bOuterMulti || m_bOuter)
            return;

        if (m_bMulti)
        {
            m_bMulti = false;
            foreach (GameObject each in m_multiObj)
            {
                each.SetActive(false);
            }
            foreach (GameObject each in m_normalSellObj)
            {
                each.SetActive(false);
            }
            foreach (GameObject each in m_normalObj)
            {
                each.SetActive(true);
            }
            m_multiBtn.isEnabled = false;
            m_cancelBtnObj.SetActive(false);
            m_exitBtnObj.SetActive(true);
            // Applies Stat_InUse to all cards with a_bSet left false, the opposite of the per-card
            // marking done on entry.
            SetState(CardBagStat.Stat_InUse, null, true);
        }
        else
        {
            m_bMulti = true;
            foreach (GameObject each in m_multiObj)
            {
                each.SetActive(true);
            }
            foreach (GameObject each in m_normalSellObj)
            {
                each.SetActive(true);
            }
            foreach (GameObject each in m_normalObj)
            {
                each.SetActive(false);
            }
            m_multiBtn.gameObject.SetActive(true);
            m_cancelBtnObj.SetActive(true);
            m_exitBtnObj.SetActive(false);
            List<int> tList = new List<int>();
            for (int i = 0; i < Define.TEAM_MAX; ++i)
            {
                tList.AddRange(TeamManager.Ins.GetTeamSlot(i));
            }

            // Besides team members, these cards are marked on entry: equipped cards (first eqs
            // entry positive), cards with any of flag bits 0x08, 0x10 or 0x20, and
            // UserProfileManager's UseCard.
            CardManager.Ins.GetCards().FindAll(content => (
                (content.eqs.Length > 0 && content.eqs[0] > 0) || 
                ((content.flag & (0x08 | 0x10 | 0x20)) > 0) ||
                content.id == UserProfileManager.Ins.UseCard
                )
                ).ForEach(content => tList.Add(content.id));

            SetState(CardBagStat.Stat_InUse, tList);
        }

        // Both branches end by clearing the ticks and setting every view's Stat_Multi to the new
        // m_bMulti.
        for (int i = 0; i < TagCount; ++i)
        {
            ReuseViews[i].ClearToggle();
            ReuseViews[i].SetState(CardBagStat.Stat_Multi, null, true, m_bMulti);
        }
    }

    /// <summary>
    /// Two checks run in order: the bag at maximum size, then enough SHOP coins for
    /// Define.EXPAND_SIZE_COST. A confirmation leading to ExpandSure appears only when both pass.
    /// </summary>
    public override void Expand()
    {
        if (CardManager.Ins.IsMaxCardSize())
        {
            WarningSystem.Instance.ShowWarningMessage(m_expandCardLimitMsg);
            return;
        }
        
        if (!UserProfileManager.Ins.IsCoinEnough(CoinDef.SHOP, Define.EXPAND_SIZE_COST))
        {
            WarningSystem.Instance.ShowWarningMessage(m_expandCardNotEnoughMsg);
        }
        else
        {
            WarningSystem.Instance.ShowWarningMessageYesNo(
                m_expandCardCheckMsg.title.Name,
                string.Format(m_expandCardCheckMsg.content.Name, Define.EXPAND_SIZE_COST.ToString()),
                null, 
                ExpandSure);
        }
    }

    public void ExpandSure()
    {
        ExpandCardSizeRequest request = new ExpandCardSizeRequest();
        UnityWebRequest.Instance.Post(request, true);
    }

    public void HandleBagSizeResponse(string jsonString)
    {
        ExpandCardSizeResponse response = JsonConverter.ToObject<ExpandCardSizeResponse>(jsonString);
        // Only a successful reply shows a message. It reports m_cardSize.Number as it stands when
        // the reply is handled.
        if (response.success)
        {
            WarningSystem.Instance.ShowWarningMessage(m_cardExpandSuccessMsg.title.Name, string.Format(m_cardExpandSuccessMsg.content.Name, m_cardSize.Number));
        }
    }

    public void HandleSellCardResponse(string jsonString)
    {
        var response = JsonConverter.ToObject<SellCardResponse>(jsonString);
        // Counts as success when either Soul or Game came back positive, though only Soul appears
        // in the message.
        if (response.Soul > 0 || response.Game > 0)
        {
            WarningSystem.Instance.ShowWarningMessage(m_sellCardSuccessMsg.title.Name, string.Format(m_sellCardSuccessMsg.content.Name, response.Soul));
        }
        else
        {
            WarningSystem.Instance.ShowWarningMessage(m_sellCardFailsMsg);
        }
        // The selection is cleared on both outcomes.
        m_curMultiList.Clear();
    }

    public void UpdateBagSize()
    {
        // Capacity is the default size plus the extra bought, e.g. 50 + 10 = 60. The method is
        // also registered on onSyncParam, so it follows profile updates.
        m_cardSize.Number = Define.CARD_SIZE_DEFAULT + UserProfileManager.Ins.CardSize;
        m_cardSize.Color = m_curSize.Number > m_cardSize.Number ? Color.red : Color.white;
        m_maxMultiNumber.Number = Define.MAX_MULTI_SELECT;
    }

    /// <summary>
    /// Forwards to every tab's view; a null a_list with a_bAll true applies the state to all cards.
    /// </summary>
    public void SetState(CardBagStat a_stat, List<int> a_list = null, bool a_bAll = false, bool a_bSet = false)
    {
        for (int i = 0; i < TagCount; ++i)
        {
            ReuseViews[i].SetState(a_stat, a_list, a_bAll, a_bSet);
        }
    }

    #region FUNCTION PANEL

    /// <summary>
    /// Outside picker mode this calls Sell(), which toggles multi-sell off, since the shown code
    /// activates the cancel button only when entering sell mode.
    /// </summary>
    public void OnCancel()
    {
        if (m_bOuter || m_bOuterMulti)
        {
            mOuterCanelEvent();
        }
        else
        {
            Sell();
        }
    }

    public void OnBtnClick(CardPacket a_packet)
    {
        if (m_bOuter)
        {
            mOuterClickEvent(a_packet);
        }
        else
        {
            // Stores the clicked card and refreshes the panel before showing it.
            m_curId = a_packet.id;
            m_curPacket = a_packet;
            UpdateFunctionState();
            m_functionPanel.SetActive(true);
        }
    }

    /// <summary>
    /// In picker modes the full card info opens directly. Otherwise it opens through
    /// OnFuncInfoClick, and the close target is then replaced by m_selfAniCallback, so closing runs
    /// that callback instead of the function-panel one.
    /// </summary>
    public void OnBtnHold(CardPacket a_packet)
    {
        if (m_bOuter || m_bOuterMulti)
        {
            m_cardInfo.ApplyInfoFromPacket(a_packet);
            m_cardInfo.Open(CardInfoType.AllInfo);
            m_cardInfo.SetCloseTo(m_selfAniCallback);
            m_cardInfo.m_selfAniCallback.Execute();
        }
        else
        {
            m_curId = a_packet.id;
            m_curPacket = a_packet;
            OnFuncInfoClick();
            m_cardInfo.SetCloseTo(m_selfAniCallback);
            m_cardInfo.m_selfAniCallback.Execute();
        }
    }

    void UpdateFunctionState()
    {
        // Reloads the card from CardManager by id so the panel shows current data. The index is
        // searched in the first tab's list and is -1 if the card was filtered out.
        if (m_curId > 0 && CardManager.Ins.ExistCard(m_curId))
        {
            m_curPacket = CardManager.Ins.GetCard(m_curId);
            m_curCardIndex = ReuseViews[0].m_list
                            .FindIndex(content => content.id == m_curPacket.id);
        }
        else
            return;

        PlayerTemplate pt = m_curPacket.GetPlayerTemplate();

        // RANK UP FUNCTION
        m_functionButton[2].isEnabled = m_curPacket.rank < Define.CARD_RANK_MAX 
                && DataManager.Config.CardRankUpGap[(int)m_curPacket.rank] * (pt.m_InBorn + 1) == m_curPacket.exp;

        // Rank-up is visible below Define.CARD_RANK_MAX but enabled only when exp exactly equals
        // CardRankUpGap[rank] times (m_InBorn + 1). With a gap of 1000 and m_InBorn 1, exp must be
        // exactly 2000.
        m_functionButton[2].gameObject.SetActive(m_curPacket.rank < Define.CARD_RANK_MAX);
        m_functionRankUpLabel.color = m_functionButton[2].isEnabled ? Color.white : Color.gray;

        // 解雇
        m_functionButton[3].isEnabled = (m_curPacket.flag & 0x08) == 0 && !TeamManager.Ins.IsInTeam(m_curId) 
            && (m_curPacket.eqs.Length == 0 || !(m_curPacket.eqs[0] > 0));

        // Button 3 above is enabled only for cards with no flag 0x08, not in a team and not
        // equipped. Button 7 shows only at maximum rank and enables once exp reaches the last
        // CardLevelExp entry times (m_InBorn + 1).
        m_functionButton[7].isEnabled = m_curPacket.exp >= 
            DataManager.Config.CardLevelExp[DataManager.Config.CardLevelExp.Count - 1] * (pt.m_InBorn + 1);
        m_functionButton[7].gameObject.SetActive(m_curPacket.rank >= Define.CARD_RANK_MAX);



        // LOCK
        m_lockObj[0].SetActive((m_curPacket.flag & 0x08) > 0);
        // The two lock objects are always opposite and follow flag bit 0x08.
        m_lockObj[1].SetActive(!m_lockObj[0].activeSelf);

        m_functionIcon[0].LoadedBindAtlas(UICommon.generateCharAtlasByID(pt.m_iconImage), pt.m_iconImage.ToString());
        m_functionLevel[0].Number = Formula.CardLevelByExp(m_curPacket.exp, pt.m_InBorn);
        m_functionPlus[0].Number = m_curPacket.plus;
        m_functionPlus[0].gameObject.SetActive(m_functionPlus[0].Number > 0);
        // Neighbour icons come from the first tab's list. The previous one is hidden at index 0
        // and the next one at the last entry.
        if (m_curCardIndex > 0)
        {
            CardPacket matChip = ReuseViews[0].m_list[m_curCardIndex - 1];
            PlayerTemplate pt2 = matChip.GetPlayerTemplate();
            m_functionIcon[1].LoadedBindAtlas(UICommon.generateCharAtlasByID(pt2.m_iconImage), pt2.m_iconImage.ToString());
            m_functionIcon[1].gameObject.SetActive(true);
            m_functionLevel[1].Number = Formula.CardLevelByExp(matChip.exp, pt2.m_InBorn);
            m_functionPlus[1].Number = matChip.plus;
            m_functionPlus[1].gameObject.SetActive(m_functionPlus[1].Number > 0);
        }
        else
        {
            m_functionIcon[1].gameObject.SetActive(false);
        }
        if (m_curCardIndex < ReuseViews[0].m_list.Count - 1)
        {
            CardPacket matChip = ReuseViews[0].m_list[m_curCardIndex + 1];
            PlayerTemplate pt2 = matChip.GetPlayerTemplate();
            m_functionIcon[2].LoadedBindAtlas(UICommon.generateCharAtlasByID(pt2.m_iconImage), pt2.m_iconImage.ToString());
            m_functionIcon[2].gameObject.SetActive(true);
            m_functionLevel[2].Number = Formula.CardLevelByExp(matChip.exp, pt2.m_InBorn);
            m_functionPlus[2].Number = matChip.plus;
            m_functionPlus[2].gameObject.SetActive(m_functionPlus[2].Number > 0);
        }
        else
        {
            m_functionIcon[2].gameObject.SetActive(false);
        }
        m_functionGeneration.Number = m_curPacket.generation;
    }

    void UpdateMapTip()
    {
        // The tip shows only on the refresh where the count grew. Going from 10 to 12 cards shows
        // it, and the next refresh at 12 hides it.
        m_mapTip.SetActive(m_cacheCardCount < CardManager.Ins.GetCards().Count);
        m_cacheCardCount = CardManager.Ins.GetCards().Count;
    }

    public void OnLockClick()
    {
        // The indicator flips first, so the request sends the new lock state.
        m_lockObj[0].SetActive(!m_lockObj[0].activeSelf);
        m_lockObj[1].SetActive(!m_lockObj[0].activeSelf);
        CardLockRequest request = new CardLockRequest();
        request.ID = m_curId;
        request.bLock = m_lockObj[0].activeSelf;
        UnityWebRequest.Instance.Post(request, false);
    }    

    public void OnFuncPre()
    {
        // The index moves before clamping, and UpdateFunctionState then re-derives m_curCardIndex
        // from the chosen card's id. At index 0, OnFuncPre clamps -1 back to 0 and stays on the
        // first card.
        OnFuncSlice(--m_curCardIndex);
    }

    public void OnFuncNext()
    {
        OnFuncSlice(++m_curCardIndex);
    }

    void OnFuncSlice(int a_index)
    {
        a_index = Mathf.Clamp(a_index, 0, ReuseViews[0].m_list.Count - 1);
        m_curPacket = ReuseViews[0].m_list[a_index];
        m_curId = m_curPacket.id;
        UpdateFunctionState();
    }

    public void OnFuncRelaseClick()
    {
        m_curMultiList.Clear();
        // Release reuses the sell path with a one-card selection.
        m_curMultiList.Add(m_curId);
        OnSell();
    }

    public void OnFuncInfoClick()
    {
        m_cardInfo.Apply(m_curPacket);
        // The detail screens opened from the panel close through
        // m_selfAniForFunctionPanelCallback.
        m_cardInfo.SetCloseTo(m_selfAniForFunctionPanelCallback);
        m_cardInfo.Open(CardInfoType.AllInfo);
    }

    public void OnFuncEqClick()
    {
        m_cardInfo.Apply(m_curPacket);
        m_cardInfo.SetCloseTo(m_selfAniForFunctionPanelCallback);
        m_cardInfo.Open(CardInfoType.Equip);
    }

    public void OnFuncTrainClick()
    {
        m_cardInfo.Apply(m_curPacket);
        m_cardInfo.SetCloseTo(m_selfAniForFunctionPanelCallback);
        m_cardInfo.Open(CardInfoType.Train);
    }

    public void OnFuncRankClick()
    {
        m_cardInfo.Apply(m_curPacket);
        m_cardInfo.SetCloseTo(m_selfAniForFunctionPanelCallback);
        m_cardInfo.Open(CardInfoType.RankUp);
    }

    public void OnFuncSkillUpClick()
    {
        m_cardInfo.Apply(m_curPacket);
        // Apply has already run, but the screen is refused with m_skFullsMsg once sklv reaches
        // Define.CARD_RANK_MAX.
        if (m_curPacket.sklv >= Define.CARD_RANK_MAX)
        {
            WarningSystem.Instance.ShowWarningMessage(m_skFullsMsg);
            return;
        }
        m_cardInfo.SetCloseTo(m_selfAniForFunctionPanelCallback);
        m_cardInfo.Open(CardInfoType.SkillUp);
    }

    public void OnFuncPSkillUpClick()
    {
        m_cardInfo.Apply(m_curPacket);
        // The same refusal applies once generation reaches DataManager.Config.CardPSkMax.
        if (m_curPacket.generation >= DataManager.Config.CardPSkMax)
        {
            WarningSystem.Instance.ShowWarningMessage(m_skFullsMsg);
            return;
        }
        m_cardInfo.SetCloseTo(m_selfAniForFunctionPanelCallback);
        m_cardInfo.Open(CardInfoType.PSkillUp);
    }

    public void OnFuncGlowClick()
    {
        m_cardInfo.Apply(m_curPacket);
        m_cardInfo.SetCloseTo(m_selfAniForFunctionPanelCallback);
        m_cardInfo.Open(CardInfoType.Glow);
    }

    public void OnFuncRefreshClick()
    {
        m_cardInfo.Apply(m_curPacket);
        m_cardInfo.SetCloseTo(m_selfAniForFunctionPanelCallback);
        m_cardInfo.Open(CardInfoType.Refresh);
    }

    public void OnFuncPlusClock()
    {
        m_cardInfo.Apply(m_curPacket);
        m_cardInfo.SetCloseTo(m_selfAniForFunctionPanelCallback);
        m_cardInfo.Open(CardInfoType.Plus);
    }

    public void OnFuncCancelClick()
    {
        m_functionPanel.SetActive(false);
    }

    #endregion
}
