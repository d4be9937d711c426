using UnityEngine;
using System;
using System.Collections.Generic;

#region ShopUI
public class ShopUnit : ReuseListUnit<ShopView, ShopTemplate>
{
    public int Id;

    // icons
    public SetLabelString m_name;
    public SetLabelString m_comment;
    public BindAtlasLoader m_targetIcon;
    public BindAtlasLoader m_costIcon;
    public SpriteNumberEx m_targetValue;
    public SpriteNumberEx m_targetValuePlus;
    public SpriteNumberEx m_costValue;
    public SpriteNumberEx m_saleValue;

    // limit
    public SpriteNumberEx m_amountleft;
    public SpriteNumberEx m_limit;
    public GameObject m_limitObj;
    public GameObject m_vipLimit;
    public GameObject m_friendLimit;
    public GameObject m_clanLimit;
    public GameObject m_amountleftLabelObj;

    // pieces
    public GameObject[] m_pieceObj;

    // buy button
    public UIButton m_buyBtn;
    public BindAtlasLoader m_buyBtnAtlas;
    public SetLabelString m_buyBtnLabel;
    public SpriteDescriber[] m_buyDesc;

    void Start()
    {
        // Runs the base list-unit setup when Unity starts this component.
        base.Init();
    }

    /// <summary>
    /// Drops references to the child widgets when the unit's game object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        m_targetIcon = null;
        m_costIcon = null;
        m_targetValue = null;
        m_targetValuePlus = null;
        m_costValue = null;
        m_saleValue = null;
        m_buyBtn = null;
        m_buyBtnLabel = null;
        m_pieceObj = null;
        m_buyBtnLabel = null;
    }

    /// <summary>
    /// Ignores the view argument and forwards to the two-argument overload, so both entry points
    /// render a row identically.
    /// </summary>
    protected override void CustomApply(int a_index, ShopTemplate a_template, ShopView a_control)
    {
        CustomApply(a_index, a_template);
    }

    protected override void CustomApply(int a_index, ShopTemplate a_template)
    {
        // Id is kept so OnBuy and OnHold can tell the view which template row was clicked.
        Id = a_template.ID;
        m_name.SetUp(a_template.m_name);
        // The comment label uses the category and comment tag carried by the target's name
        // describer, not a separate template field.
        m_comment.SetUp(a_template.m_name.m_category, a_template.m_name.m_commentStrTag);

        m_targetIcon.LoadedBindAtlas(a_template.m_name);
        // The cost icon is resolved from the cost type through UICommon.GetIconDes, while the
        // target icon reuses the name describer directly.
        m_costIcon.LoadedBindAtlas(UICommon.GetIconDes(a_template.m_costType));
        m_targetValue.Number = a_template.m_targetValue;
        m_targetValuePlus.Number = a_template.m_targetAdditionValue;
        m_costValue.Number = a_template.m_costValue;

        // Both piece badges are cleared before the checks, so a badge set by an earlier call on
        // this same object does not persist.
        m_pieceObj[0].SetActive(false);
        m_pieceObj[1].SetActive(false);
        if (a_template.m_targetType == ShopTargetType.Item)
        {
            // For Item targets the template's m_targetValue is used as the key into
            // ItemTemplateStorage; a ROLE_PIECE item shows badge 0 and a WEAPON_PIECE item shows
            // badge 1.
            var item = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(a_template.m_targetValue);
            if(item.m_itemType == ItemType.ROLE_PIECE)
                m_pieceObj[0].SetActive(true);
            if(item.m_itemType == ItemType.WEAPON_PIECE)
                m_pieceObj[1].SetActive(true);
        }

        // With no bonus the plus label is hidden and the main number sits at y 35; with a bonus it
        // moves up to y 45 and the sale percent is plus * 100 / value in integer math, e.g. value
        // 200 and plus 50 give 25.
        if (m_targetValuePlus.Number == 0)
        {
            m_targetValuePlus.gameObject.SetActive(false);
            m_targetValue.transform.localPosition = new Vector3(0, 35, 0);
        }
        else
        {
            m_targetValuePlus.gameObject.SetActive(true);
            m_targetValue.transform.localPosition = new Vector3(0, 45, 0);
            m_saleValue.Number = m_targetValuePlus.Number * 100 / m_targetValue.Number;
        }

        // A combined amount of one or less hides the main number, e.g. value 1 with no bonus shows
        // only the icon.
        if (m_targetValue.Number + m_targetValuePlus.Number <= 1)
        {
            m_targetValue.gameObject.SetActive(false);
        }
        else
        {
            m_targetValue.gameObject.SetActive(true);
        }

        // bEnough starts true and is cleared by each unmet requirement; it decides both the button
        // sprite and whether the button is enabled.
        bool bEnough = true;

        // The friend and VIP indicators and the shared limit panel are hidden first so only the
        // checks below can turn them on.
        m_vipLimit.SetActive(false);
        m_friendLimit.SetActive(false);
        m_limitObj.SetActive(false);
        // friend reach
        if (a_template.m_friendLimit > FriendDataManager.Ins.GetFriends().Count)
        {
            bEnough = false;
            m_limit.Number = a_template.m_friendLimit;
            m_friendLimit.SetActive(true);
            m_limitObj.SetActive(true);
        }
        // clan lv reach
        if (a_template.m_clanLimit > ClanDataManager.Ins.Data.level)
        {
            bEnough = false;
            m_limit.Number = a_template.m_clanLimit + 1;
            m_clanLimit.SetActive(true);
            m_limitObj.SetActive(true);
        }

        // The daily allowance is the VIP bonus from Formula.VIPBuyFormula plus the template's base
        // daily amount.
        int iAmount = Formula.VIPBuyFormula(a_template.m_vipLimit) + a_template.m_amountDay;
        // Purchases are subtracted only for daily-limited rows that have a count record for this
        // template, e.g. allowance 5 with 3 bought leaves 2; otherwise the full allowance is
        // shown.
        if (a_template.m_amountDay > 0 &&
            TempDataManager.Ins.m_shopcounts.Exists(
            delegate(ShopCountPacket content) { return content.templateid == a_template.ID; }))
        {
            // Find repeats the search Exists just confirmed, so scp holds the matching count
            // packet.
            var scp = TempDataManager.Ins.m_shopcounts.Find(
                delegate(ShopCountPacket content) { return content.templateid == a_template.ID; });

            m_amountleft.Number = iAmount - scp.count;
        }
        else
            m_amountleft.Number = iAmount;

        // The remaining counter and its label appear only for rows with a daily limit.
        m_amountleft.gameObject.SetActive(a_template.m_amountDay > 0);
        m_amountleftLabelObj.SetActive(a_template.m_amountDay > 0);

        // set buy button
        m_buyBtn.normalSprite = m_buyDesc[bEnough ? ((a_template.m_amountDay == 0 || m_amountleft.Number > 0) ? 0 : 1) : 1].SpriteName;
        m_buyBtnLabel.SetUp(m_buyDesc[bEnough ? ((a_template.m_amountDay == 0 || m_amountleft.Number > 0) ? 0 : 1) : 1]);

        // Folds the daily stock into bEnough, e.g. m_amountDay 3 with 0 left disables the button
        // even if friend and clan checks passed.
        bEnough &= a_template.m_amountDay == 0 ? true : m_amountleft.Number > 0;
        m_buyBtn.isEnabled = bEnough;
    }

    /// <summary>
    /// Forwards this row's template Id to the owning view's buy handler.
    /// </summary>
    public void OnBuy()
    {
        m_control.OnBuy(Id);
    }

    public void OnHold()
    {
        m_control.OnHold(Id);
    }
}

/// <summary>
/// Lays out ShopUnit rows in a vertical list, re-raises their buy and hold clicks as id-based
/// delegates, and can re-render the rows that currently have a game object.
/// </summary>
public class ShopView : ReuseListView<ShopUnit, ShopTemplate>
{
    public delegate void BuyEvent(int a_id);

    /// <summary>
    /// mBuyEvent and mHoldEvent are invoked without a null check in OnBuy and OnHold, so they must
    /// be assigned before any row is clicked.
    /// </summary>
    public BuyEvent mBuyEvent;
    public BuyEvent mHoldEvent;

    public void Start()
    {
        base.Init();
    }

    protected override void CustomApplyListEachUnit(GameObject a_item, int a_index)
    {
        // Rows stack downward from m_columStartHeight, e.g. start 300 and row height 120 put index
        // 2 at y 60.
        a_item.transform.localPosition = (m_columStartHeight - m_columHeight * a_index) * Vector3.up;
    }

    public void OnBuy(int a_id)
    {
        mBuyEvent(a_id);
    }

    public void OnHold(int a_id)
    {
        mHoldEvent(a_id);
    }

    /// <summary>
    /// Walks every list entry, but re-applies only those that dataTracker maps to a slot in
    /// m_items, passing the state stored in m_list_state for that template.
    /// </summary>
    public void UpdateExist()
    {
        for (int i = 0; i < m_list.Count; i++)
        {
            if (dataTracker.ContainsKey(i))
            {
                var unit = m_items[(int)dataTracker[i]].GetComponent<ShopUnit>();
                TPacketState state = m_list_state[m_list[i]];
                unit.Apply(i, m_list[i], state);
            }
        }
    }
}
#endregion

#region Vip Manager
/// <summary>
/// Shows the player's VIP level and payment progress toward the next level, and lets the player
/// page through VIP level descriptions; the display refreshes whenever the user profile syncs.
/// </summary>
public class VipManager : MonoBehaviour
{
    public GameObject m_descObj;

    public SpriteNumberEx[] m_curVip;
    public SpriteNumberEx[] m_curCharge;
    public SpriteNumberEx[] m_needCharge;
    public SpriteNumberEx[] m_showVip;
    public UISprite[] m_chargeBar;
    public UILabel m_promotInfo;
    public UIButton[] m_leftRight;
    public SetLabelString m_desc;

    /// <summary>
    /// m_curVipValue is the player's actual level; m_showVipValue is the page being viewed and is
    /// kept between 1 and VipGap.Count by ApplyShowVip.
    /// </summary>
    int m_curVipValue = 0;
    int m_showVipValue = 0;

    void Start()
    {
        // Subscribes for later syncs and renders once immediately, so the panel is filled before
        // the first sync arrives.
        EventDelegate.Add(UserProfileManager.Ins.onSyncParam, OnVipChanged);
        OnVipChanged();
    }

    void OnDestroy()
    {
        // Removes the handler added in Start so later syncs do not call into this destroyed
        // component.
        EventDelegate.Remove(UserProfileManager.Ins.onSyncParam, OnVipChanged);

        m_descObj = null;
        for (int i = 0; i < m_curVip.Length; ++i)
            m_curVip[i] = null;
        for (int i = 0; i < m_showVip.Length; ++i)
            m_showVip[i] = null;
        for (int i = 0; i < m_curCharge.Length; ++i)
            m_curCharge[i] = null;
        for (int i = 0; i < m_needCharge.Length; ++i)
            m_needCharge[i] = null;
        for (int i = 0; i < m_chargeBar.Length; ++i)
            m_chargeBar[i] = null;
        m_promotInfo = null;
        m_desc = null;
        m_leftRight = null;
    }

    public void OnVipChanged()
    {
        m_curVipValue = UserProfileManager.Ins.VIP;
        // Every sync resets the viewed page back to the player's own level.
        m_showVipValue = m_curVipValue;
        for (int i = 0; i < m_curVip.Length; ++i)
            m_curVip[i].Number = m_curVipValue;
        for (int i = 0; i < m_curCharge.Length; ++i)
            m_curCharge[i].Number = (int)UserProfileManager.Ins.MaxPayment;

        // The payment needed is VipGap indexed by the current level; at or beyond the table's end
        // the last entry is used, e.g. with 10 entries, level 12 reads VipGap[9].
        int iNeed = m_curVipValue >= DataManager.Config.VipGap.Count ?
            DataManager.Config.VipGap[DataManager.Config.VipGap.Count - 1] :
            DataManager.Config.VipGap[m_curVipValue];

        for (int i = 0; i < m_needCharge.Length; ++i)
            m_needCharge[i].Number = iNeed;
        // The guard avoids dividing by zero; the fill is payment over need, e.g. 300 of 1000 gives
        // 0.3, and bars keep their old fill when the need is zero or less.
        if (iNeed > 0)
        {
            for (int i = 0; i < m_chargeBar.Length; ++i)
                m_chargeBar[i].fillAmount = (float)UserProfileManager.Ins.MaxPayment / (float)iNeed;
        }
        // A current level of 0 is raised to page 1 by the clamp in ApplyShowVip.
        ApplyShowVip();

        // Formats the VIP "PROMOT" string with the payment still missing and the next level
        // number; the prompt is hidden once the level reaches VipGap.Count.
        m_promotInfo.text = string.Format(
            StringTableManager.Instance.GetString(TextCategory.VIP, "PROMOT"),
            iNeed - UserProfileManager.Ins.MaxPayment, m_curVipValue + 1);
        m_promotInfo.gameObject.SetActive(m_curVipValue < DataManager.Config.VipGap.Count);
    }

    /// <summary>
    /// The tab flag is not read; switching tabs always closes the description panel.
    /// </summary>
    public void OnTab(bool a_bVip)
    {
        m_descObj.SetActive(false);
    }

    public void OnShowDescClick()
    {
        m_descObj.SetActive(true);
    }

    public void OnHideDescClick()
    {
        m_descObj.SetActive(false);
    }

    public void OnPre()
    {
        // Steps back one page; ApplyShowVip clamps it, so repeated clicks at page 1 stay there.
        m_showVipValue--;
        ApplyShowVip();
    }

    public void OnNext()
    {
        m_showVipValue++;
        ApplyShowVip();
    }

    void ApplyShowVip()
    {
        // The clamp keeps pages within 1..VipGap.Count, and the previous and next buttons are
        // disabled at those ends, e.g. with 10 levels page 10 disables next.
        m_showVipValue = Mathf.Clamp(m_showVipValue, 1, DataManager.Config.VipGap.Count);

        m_leftRight[0].isEnabled = m_showVipValue != 1;
        m_leftRight[1].isEnabled = m_showVipValue != DataManager.Config.VipGap.Count;

        for (int i = 0; i < m_showVip.Length; ++i)
            m_showVip[i].Number = m_showVipValue;

        // VipTemplateStorage is looked up by the page number itself, so it must hold entries for 1
        // through VipGap.Count.
        VipTemplate vt = DataManager.instance.GetStorage<VipTemplateStorage>().GetAt(m_showVipValue);
        m_desc.SetUp(vt.m_vipDesc);
    }
}
#endregion

#region Sign Manager
/// <summary>
/// A monthly sign-in cell that adds a collected mark and a VIP double badge to the basic reward
/// cell.
/// </summary>
public class MonthUnit : SignUnit
{
    public GameObject m_got;
    public SpriteNumberEx m_vip;
    public GameObject m_double;

    /// <summary>
    /// Once the reward is marked as collected, the click handlers are cleared so tapping the cell
    /// no longer sends a take request.
    /// </summary>
    public override void Apply(bool a_bGot, int a_doubleVip)
    {
        m_got.SetActive(a_bGot);
        m_double.SetActive(a_doubleVip > 0);
        m_vip.Number = a_doubleVip;
        if (a_bGot)
            onSelect.Clear();
    }

};

/// <summary>
/// Drives the sign-in reward window: five panels (continue, month, advance, on card, VIP) are
/// rebuilt from config gift templates and the last sign query, each panel updates its take button
/// and tip marker, and take clicks post a request whose reply shows a success or failure message.
/// Panels, views, tips and tabs are all indexed by (int)SignType.
/// </summary>
public class SignManager : MonoBehaviour
{
    public List<GameObject> m_panels;
    public List<UIScrollView> m_views;
    [HideInInspector] public SignType typeContinue = SignType.Continue;
    [HideInInspector] public SignType typeMonth = SignType.Month;
    [HideInInspector] public SignType typeAdvance = SignType.Advance;
    [HideInInspector] public SignType typeOnCard = SignType.OnCard;
    [HideInInspector] public SignType typeVIP = SignType.VIP;
    public GameObject m_unitPrefab;
    public GameObject m_monthUnitPrefab;
    public GameObject MainMapTip;
    // btn lbl
    public string[] m_signLabelName;
    public List<DesNameColor> m_signLabelNameDes;
    public UIButton[] m_tabs;
    public GameObject[] m_tips;

    /// <summary>
    /// m_type is the open tab set by OnBtnClick and is sent as the request type; m_index is the
    /// reward index sent with it; m_sign holds the last query result.
    /// </summary>
    SignType m_type;
    int m_index;
    QuerySignResponse m_sign;

    // continue
    public List<UIButton> m_continueBtns;
    public List<SetLabelString> m_continueBtnsString;
    public UIScrollBar m_continueBar;
    /// <summary>
    /// Parallel to m_continueBtns: the scrollbar value that brings each button into view.
    /// </summary>
    public List<float> m_continueBarValueIndex;
    List<SignUnit> m_continueUnits = new List<SignUnit>();

    // month
    int m_curMonth;
    public SpriteNumberEx m_monthNum;
    public SpriteNumberEx m_stackMonth;
    List<SignUnit> m_monthUnits = new List<SignUnit>();

    // advance
    public UIButton m_advanceBtn;
    public SetLabelString m_advanceBtnsString;
    public SpriteNumberEx m_advanceLevel;
    List<SignUnit> m_advanceUnits = new List<SignUnit>();

    // on card
    public UIButton m_oncardBtn;
    public SetLabelString m_onCardBtnsString;
    public SpriteNumberEx m_oncardLeft;
    List<SignUnit> m_oncardUnits = new List<SignUnit>();

    // vip
    int m_curVIP;
    public UIButton m_vipBtn;
    public SetLabelString m_vipBtnsString;
    public SpriteNumberEx m_vipLevel;
    public GameObject m_VLInfo;
    List<SignUnit> m_vipUnits = new List<SignUnit>();

    // tips
    public UIWarningMsg m_takeCheckMsg;
    public UIWarningMsg m_takeSuccessMsg;
    public UIWarningMsg m_takeFailMsg;

    void Start()
    {
        // Registers the take-reply handler by message name, subscribes to sign-query and
        // profile-sync events, renders all panels, then opens the Continue tab.
        WebResponseDispatcher.Register("SignTakeResponse", GetSignTake);

        EventDelegate.Add(TempDataManager.Ins.onQuerySign, OnQuerySign);
        EventDelegate.Add(UserProfileManager.Ins.onSyncParam, OnQuerySign);

        OnQuerySign();
        OnBtnClick(SignType.Continue);
    }

    void OnDestroy()
    {
        m_tabs = null;
        m_panels.Clear();
        m_panels = null;
        m_views.Clear();
        m_views = null;
        m_continueBtnsString.Clear();
        m_continueBtnsString = null;
        m_advanceBtnsString = null;
        m_onCardBtnsString = null;
        m_vipBtnsString = null;
        m_signLabelNameDes.Clear();
        m_signLabelNameDes = null;
        m_continueBar = null;
        m_continueBarValueIndex.Clear();
        m_continueBarValueIndex = null;

        // Undoes the registrations made in Start so replies and events no longer reach this
        // destroyed object.
        WebResponseDispatcher.UnRegister("SignTakeResponse", GetSignTake);

        EventDelegate.Remove(TempDataManager.Ins.onQuerySign, OnQuerySign);
        EventDelegate.Remove(UserProfileManager.Ins.onSyncParam, OnQuerySign);
    }

    public void OnQuerySign()
    {
        m_sign = TempDataManager.Ins.m_sign;

        // The main-map tip is hidden first and each Apply method may turn it back on, so it ends
        // visible if any panel has a reward to take; hiding it after the Apply calls would lose
        // that.
        MainMapTip.SetActive(false);

        ApplyContinue();
        ApplyMonth();
        ApplyAdvance();
        ApplyOnCard();
        ApplyVIP();
    }

    #region Apply Panel
    /// <summary>
    /// Builds the continue gifts once: each gift is a row at x -205 with its entries 135 apart,
    /// rows 230 apart from y 372, e.g. the second gift sits at y 142; these cells get no click
    /// binding.
    /// </summary>
    void ApplyContinue()
    {
        if (m_continueUnits.Count == 0)
        {
            var gifts = DataManager.Config.ContinueGift;
            for (int i = 0; i < gifts.Count; ++i)
            {
                var gt = DataManager.instance.GetStorage<GiftTemplateStorage>().GetAt(gifts[i]);
                CreateItem(gt, m_views[(int)SignType.Continue], ref m_continueUnits, m_unitPrefab,
                    new Vector2(-205, 372 - (i) * 230), 135, 0, false);
            }
        }

        for (int i = 0; i < m_continueBtns.Count; ++i)
        {
            // Button i is enabled when at least i + 1 days are signed and bit i of continueTake is
            // clear, e.g. continueSign 3 and continueTake 1 enable buttons 1 and 2.
            m_continueBtns[i].isEnabled = i < m_sign.continueSign && ((m_sign.continueTake & (1 << i)) <= 0);
            // Only buttons that already have a sprite get their sprite and label swapped between
            // taken and untaken.
            if (!string.IsNullOrEmpty(m_continueBtns[i].normalSprite))
            {
                m_continueBtns[i].normalSprite = ((m_sign.continueTake & (1 << i)) > 0) ? m_signLabelName[0] :
                    m_signLabelName[1];
                m_continueBtnsString[i].SetUp(((m_sign.continueTake & (1 << i)) > 0) ? m_signLabelNameDes[0]:
                    m_signLabelNameDes[1]);
            }
        }

        // The predicate matches any enabled button, so the tip shows when at least one continue
        // reward can be taken.
        if(m_continueBtns.Exists(delegate(UIButton content)
        {
            bool bEnable = true;
            return content.isEnabled == bEnable;
        }))
        {
            MainMapTip.SetActive(true);
            m_tips[(int)SignType.Continue].SetActive(true);
        }
        else
        {
            m_tips[(int)SignType.Continue].SetActive(false);
        }
    }
    
    /// <summary>
    /// Scanning from last to first means the final assignment comes from the lowest-index enabled
    /// button; with none enabled the bar keeps its value.
    /// </summary>
    public void ModBarAtFirstTime()
    {
        for (int i = m_continueBtns.Count - 1; i >= 0; --i)
        {
            if (m_continueBtns[i].isEnabled)
            {
                m_continueBar.value = m_continueBarValueIndex[i];
            }
        }
    }

    void ApplyMonth()
    {
        // A new month destroys the old day cells so they are rebuilt from that month's template.
        if (m_curMonth != TempDataManager.Ins.Now.Month)
        {
            m_monthUnits.ForEach(delegate(SignUnit content) { Destroy(content.gameObject); });
            m_monthUnits.Clear();
            m_curMonth = TempDataManager.Ins.Now.Month;
        }

        StakeSignTemplate sst = DataManager.instance.GetStorage<StakeSignTemplateStorage>()
            .GetAt(m_curMonth);
        if (m_monthUnits.Count == 0)
        {
            
            // Creates one cell per day, capped by both the days in the month and the template's
            // gift count, skipping null gifts.
            for (int i = 0; i < DateTime.DaysInMonth(TempDataManager.Ins.Now.Year, m_curMonth) && i < sst.gifts.Count; ++i)
            {
                var gft = sst.gifts[i];
                if (gft != null)
                {
                    // Days form a four-column grid 160 apart across and 180 apart down, e.g. day
                    // index 5 sits at (-90, 160); a cell is clickable only when that day is signed
                    // but bit i of monthTake is still clear.
                    CreateItem(gft, m_views[(int)SignType.Month], ref m_monthUnits, m_monthUnitPrefab,
                        new Vector2(-250 + 160 * (i % 4), 340 - 180 * (i / 4)), 0, i,
                        (m_sign.monthTake & (1 << i)) == 0 && m_sign.monthSign > i);
                }
            }
        }
        m_monthUnits.ForEach(delegate(SignUnit content)
        {
            // Each cell is marked collected from its bit in monthTake, and gets the VIP double
            // level for its index, or 0 when VIPDouble is shorter.
            content.Apply((m_sign.monthTake & (1 << content.index)) > 0, sst.VIPDouble.Count > content.index ? sst.VIPDouble[content.index] : 0);
        });
        m_monthNum.Number = m_curMonth;
        m_stackMonth.Number = m_sign.monthSign;
    }

    void ApplyAdvance()
    {
        if (m_advanceUnits.Count == 0)
        {
            // Picks the advance gift by rank tens minus one, clamped to the list, e.g. rank 35
            // gives index 2 and rank 5 gives 0; the gift is chosen only when the cells are first
            // built.
            int index = Mathf.Max(0, Mathf.Min(UserProfileManager.Ins.Rank / 10 - 1, DataManager.Config.AdvanceGift.Count - 1));
            var gt = DataManager.instance.GetStorage<GiftTemplateStorage>().GetAt(DataManager.Config.AdvanceGift[index]);
            CreateItem(gt, m_views[(int)SignType.Advance], ref m_advanceUnits, m_unitPrefab,
                new Vector2(-250, 0), 135, 0, false);
        }
        // Enabled once the rank reaches Define.ADVANCE_LEVEL and the advance reward is not yet
        // taken.
        m_advanceBtn.isEnabled = UserProfileManager.Ins.Rank >= Define.ADVANCE_LEVEL && !m_sign.advanceTake;
        m_advanceLevel.Number = UserProfileManager.Ins.Rank / 10;
        if (!string.IsNullOrEmpty(m_advanceBtn.normalSprite))
        {
            m_advanceBtn.normalSprite = m_sign.advanceTake ? m_signLabelName[0] :
                m_signLabelName[1];
            m_advanceBtnsString.SetUp(m_sign.advanceTake ? m_signLabelNameDes[0] :
                m_signLabelNameDes[1]);
        }

        if (m_advanceBtn.isEnabled)
        {
            MainMapTip.SetActive(true);
            m_tips[(int)SignType.Advance].SetActive(true);
        }
        else
        {
            m_tips[(int)SignType.Advance].SetActive(false);
        }
    }

    void ApplyOnCard()
    {
        if (m_oncardUnits.Count == 0)
        {
            var gt = DataManager.instance.GetStorage<GiftTemplateStorage>().GetAt(DataManager.Config.OnCardGift);
            CreateItem(gt, m_views[(int)SignType.OnCard], ref m_oncardUnits, m_unitPrefab,
                new Vector2(-250, 0), 135, 0, false);
        }
        // Enabled only while the player has IsOnCard set and the on-card reward is not yet taken.
        m_oncardBtn.isEnabled = UserProfileManager.Ins.IsOnCard && !m_sign.oncardTake;
        if (!string.IsNullOrEmpty(m_oncardBtn.normalSprite))
        {
            m_oncardBtn.normalSprite = m_sign.oncardTake ? m_signLabelName[0] :
                m_signLabelName[1];
            m_onCardBtnsString.SetUp(m_sign.oncardTake ? m_signLabelNameDes[0] :
                m_signLabelNameDes[1]);               
        }
        m_oncardLeft.Number = UserProfileManager.Ins.OnCard;


        if (m_oncardBtn.isEnabled)
        {
            MainMapTip.SetActive(true);
            m_tips[(int)SignType.OnCard].SetActive(true);
        }
        else
        {
            m_tips[(int)SignType.OnCard].SetActive(false);
        }

    }

    void ApplyVIP()
    {
        // A VIP level change destroys the existing cells so the gift for the new level is built.
        if (m_curVIP != UserProfileManager.Ins.VIP)
        {
            m_vipUnits.ForEach(delegate(SignUnit content) { Destroy(content.gameObject); });
            m_vipUnits.Clear();
            m_curVIP = UserProfileManager.Ins.VIP;
        }

        if (m_vipUnits.Count == 0)
        {
            // The gift list is indexed by VIP level clamped to its range, e.g. 5 gifts and level 7
            // use index 4.
            var gt = DataManager.instance.GetStorage<GiftTemplateStorage>()
                .GetAt(DataManager.Config.VipGift[Mathf.Clamp(m_curVIP, 0, DataManager.Config.VipGift.Count - 1)]);
            CreateItem(gt, m_views[(int)SignType.VIP], ref m_vipUnits, m_unitPrefab,
                new Vector2(-250, 0), 135, 0, false);
        }
        // Unlike the other panels, the VIP button has no extra condition beyond the reward not
        // being taken.
        m_vipBtn.isEnabled = !m_sign.vipTake;
        if (!string.IsNullOrEmpty(m_vipBtn.normalSprite))
        {
            m_vipBtn.normalSprite = m_sign.vipTake ? m_signLabelName[0] :
                m_signLabelName[1];
            m_vipBtnsString.SetUp(m_sign.vipTake ? m_signLabelNameDes[0] :
                m_signLabelNameDes[1]);
        }          
        // Displays the level plus one, clamped to 1..VipGift.Count, e.g. with 5 gifts level 7
        // shows 5.
        m_vipLevel.Number = Mathf.Clamp(m_curVIP + 1, 1, DataManager.Config.VipGift.Count - 1 + 1);


        if (m_vipBtn.isEnabled)
        {
            MainMapTip.SetActive(true);
            m_tips[(int)SignType.VIP].SetActive(true);
        }
        else
        {
            m_tips[(int)SignType.VIP].SetActive(false);
        }

    }
    #endregion



    #region Method
    /// <summary>
    /// Spawns one cell per reward entry in order coins, characters, weapons, items; each is
    /// parented to the view with scale and rotation reset and placed at a_start plus index *
    /// a_offset along x. index starts at a_indexbase and rises only for cells actually created, so
    /// null entries leave no gap, e.g. offset 135 from -250 puts the third cell at x 20.
    /// </summary>
    void CreateItem(GiftTemplate a_template, UIScrollView a_view, ref List<SignUnit> a_unitList, GameObject a_prefab,
        Vector3 a_start, int a_offset, int a_indexbase, bool a_bindClick)
    {
        int index = a_indexbase;
        for (int i = 0; i < a_template.m_coins.Count; ++i)
        {
            var gc = a_template.m_coins[i];
            var unit = Instantiate(a_prefab) as GameObject;
            unit.transform.parent = a_view.transform;
            unit.transform.localScale = Vector3.one;
            unit.transform.localRotation = Quaternion.identity;
            unit.transform.localPosition = a_start + (index * a_offset) * Vector3.right;

            var cu = unit.GetComponent<SignUnit>();
            cu.Apply(index, UICommon.GetIconDes(gc.m_type), gc.m_value);

            if (a_bindClick)
            {
                // When clicks are bound, the cell's onSelect calls OnTakeClickIn by name with the
                // cell's own index field as its argument.
                EventDelegate cc = new EventDelegate(this, "OnTakeClickIn");
                EventDelegate.Parameter para = new EventDelegate.Parameter(cu, "index");
                cc.parameters.SetValue(para, 0);
                EventDelegate.Add(cu.onSelect, cc);
            }

            a_unitList.Add(cu);
            index++;
        }

        for (int i = 0; i < a_template.m_bind_chars.Count; ++i)
        {
            var ct = a_template.m_bind_chars[i].Get();
            if (ct != null)
            {
                var unit = Instantiate(a_prefab) as GameObject;
                unit.transform.parent = a_view.transform;
                unit.transform.localScale = Vector3.one;
                unit.transform.localRotation = Quaternion.identity;
                unit.transform.localPosition = a_start + (index * a_offset) * Vector3.right;

                var cu = unit.GetComponent<SignUnit>();
                // Character cells load their icon from an atlas generated for the image id, using
                // the id text as the sprite name, then take a count of 1.
                cu.m_icon.LoadedBindAtlas(UICommon.generateCharAtlasByID(ct.m_iconImage), ct.m_iconImage.ToString());
                cu.m_name.SetUp(ct.m_name);
                cu.Apply(index, 1);

                if (a_bindClick)
                {
                    EventDelegate cc = new EventDelegate(this, "OnTakeClickIn");
                    EventDelegate.Parameter para = new EventDelegate.Parameter(cu, "index");
                    cc.parameters.SetValue(para, 0);
                    EventDelegate.Add(cu.onSelect, cc);
                }

                a_unitList.Add(cu);
                index++;
            }
        }
        for (int i = 0; i < a_template.m_bind_weapons.Count; ++i)
        {
            var cw = a_template.m_bind_weapons[i].Get();
            if (cw != null)
            {
                var unit = Instantiate(a_prefab) as GameObject;
                unit.transform.parent = a_view.transform;
                unit.transform.localScale = Vector3.one;
                unit.transform.localRotation = Quaternion.identity;
                unit.transform.localPosition = a_start + (index * a_offset) * Vector3.right;

                var cu = unit.GetComponent<SignUnit>();
                cu.Apply(index, cw.m_describe, 1);

                if (a_bindClick)
                {
                    EventDelegate cc = new EventDelegate(this, "OnTakeClickIn");
                    EventDelegate.Parameter para = new EventDelegate.Parameter(cu, "index");
                    cc.parameters.SetValue(para, 0);
                    EventDelegate.Add(cu.onSelect, cc);
                }
                a_unitList.Add(cu);
                index++;
            }
        }
        for (int i = 0; i < a_template.m_bind_items.Count; ++i)
        {
            var ci = a_template.m_bind_items[i].Get();
            if (ci != null)
            {
                // m_itemCount is read at the same position as m_bind_items, so the two lists must
                // line up.
                int count = a_template.m_itemCount[i];
                var unit = Instantiate(a_prefab) as GameObject;
                unit.transform.parent = a_view.transform;
                unit.transform.localScale = Vector3.one;
                unit.transform.localRotation = Quaternion.identity;
                unit.transform.localPosition = a_start + (index * a_offset) * Vector3.right;

                var cu = unit.GetComponent<SignUnit>();
                cu.Apply(index, ci.Desc, count, ci.m_itemType);   

                if (a_bindClick)
                {
                    EventDelegate cc = new EventDelegate(this, "OnTakeClickIn");
                    EventDelegate.Parameter para = new EventDelegate.Parameter(cu, "index");
                    cc.parameters.SetValue(para, 0);
                    EventDelegate.Add(cu.onSelect, cc);
                }

                a_unitList.Add(cu);
                index++;
            }
        }
    }
    #endregion
            
    #region Events
    /// <summary>
    /// Shows only the panel whose position equals the type and tints its tab white, others gray;
    /// m_tabs needs at least as many entries as m_panels, and the stored type is what later take
    /// requests send.
    /// </summary>
    public void OnBtnClick(SignType a_type)
    {
        
        for (int i = 0; i < m_panels.Count; ++i)
        {
            m_panels[i].SetActive(i == (int)a_type);
            m_tabs[i].defaultColor = i == (int)a_type ? Color.white : Color.gray;
        }

        m_views[(int)a_type].UpdateScrollbars(true);
        m_views[(int)a_type].RestrictWithinBounds(false);

        m_type = a_type;
    }

    /// <summary>
    /// The index text is parsed with Convert.ToInt32, so a non-numeric value throws
    /// FormatException.
    /// </summary>
    public void OnTakeClick(string a_index)
    {
        OnTakeClickIn(Convert.ToInt32(a_index));        
    }

    public void OnTakeClickNoIndex()
    {        
        OnTakeClickIn(0);
    }

    public void OnTakeClickIn(int a_index)
    {
        // On the VIP tab the request index is the player's current VIP level and the argument is
        // ignored.
        if (m_type == SignType.VIP)
        {
            m_index = UserProfileManager.Ins.VIP;
        }
        else
        {
            m_index = a_index;
        }
        OnTakeSure();
    }

    public void OnTakeSure()
    {
        // The reply to this post is handled by GetSignTake, registered under "SignTakeResponse" in
        // Start.
        SignTakeRequest a = new SignTakeRequest();
        a.type = (int)m_type;
        a.index = m_index;

        UnityWebRequest.Instance.Post(a, true);
    }

    public void GetSignTake(string jsonText)
    {
        // Empty reply text shows no message; otherwise the response's success flag picks the
        // success or failure warning.
        if (jsonText.Length > 0)
        {
            var response = JsonConverter.ToObject<SignTakeResponse>(jsonText);
            if (response.success)
            {
                WarningSystem.Instance.ShowWarningMessage(m_takeSuccessMsg, null);
            }
            else
            {
                WarningSystem.Instance.ShowWarningMessage(m_takeFailMsg, null);
            }
        }

    }

    public void OnShowVLInfo()
    {
        m_VLInfo.SetActive(true);
    }

    public void OnHideVLInfo()
    {
        m_VLInfo.SetActive(false);
    }
    #endregion
}

#endregion

#region Sign Reward
/// <summary>
/// A single reward cell whose index is what the bound click handlers pass to
/// SignManager.OnTakeClickIn.
/// </summary>
public class SignUnit : MonoBehaviour
{
    public int index;
    public BindAtlasLoader m_icon;
    public SetLabelString m_name;
    public SpriteNumberEx m_count;
    public GameObject[] m_pieceObj;

    /// <summary>
    /// Handlers run on click; CreateItem adds them and MonthUnit clears them once a reward is
    /// collected.
    /// </summary>
    public List<EventDelegate> onSelect = new List<EventDelegate>();
    void Start()
    {

    }

    /// <summary>
    /// The count shows only above 1, and the piece badges follow the item type, so the default NONE
    /// hides both.
    /// </summary>
    public virtual void Apply(int a_index, SpriteDescriber a_desc, int a_count, ItemType a_type = ItemType.NONE)
    {
        index = a_index;
        m_icon.LoadedBindAtlas(a_desc);
        m_name.SetUp(a_desc);
        m_count.Number = a_count;
        m_count.gameObject.SetActive(a_count > 1);

        m_pieceObj[0].SetActive(a_type == ItemType.ROLE_PIECE);
        m_pieceObj[1].SetActive(a_type == ItemType.WEAPON_PIECE);

    }

    /// <summary>
    /// Used for character cells, where CreateItem sets the icon and name before calling this.
    /// </summary>
    public virtual void Apply(int a_index, int a_count)
    {
        index = a_index;
        m_count.Number = a_count;
        m_count.gameObject.SetActive(a_count > 1);

    }

    /// <summary>
    /// Does nothing in the base cell; SignManager calls it on month cells, which MonthUnit
    /// overrides.
    /// </summary>
    public virtual void Apply(bool a_bGot, int a_doubleVip)
    {

    }

    public void OnClick()
    {
        // Runs every handler currently in onSelect.
        EventDelegate.Execute(onSelect);
    }
}
#endregion
