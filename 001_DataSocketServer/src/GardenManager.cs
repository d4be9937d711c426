/*
 * Drives the garden panel, which has three garden types, each with a scroll view of GardenUnit
 * rows built from GardenTemplate storage and filled from GardenDataManager's packets. Start
 * subscribes to the data manager's info and garden events. Each info refresh recomputes levels,
 * experience bars and capacity pips, then re-applies and re-stacks all rows. Row button clicks
 * come back through OnClickGain and OnClickCrop, which record the template in m_curTemplate,
 * confirm through WarningSystem and post gain or crop requests; the gain reply arrives through the
 * registered HandleGainResponse. Planting borrows the shared CardBagManager in an external
 * multi-select mode and restores it on confirm or cancel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class GardenManager : MonoBehaviour
{
    /// <summary>
    /// Executed when OpenGarden shows the panel and again when the card bag hands control back
    /// after a crop selection or cancel.
    /// </summary>
    public EventDelegate m_selfAniCallback;


    public CardBagManager m_cardBag;

    public UIScrollView[] m_views;
    public GameObject[] m_titles;

    public SpriteNumberEx[] m_curLevel;
    public SpriteNumberEx[] m_curExp;
    public SpriteNumberEx[] m_maxExp;
    public UISprite[] m_expBar;

    /// <summary>
    /// Holds three sprite names per garden type, read at 3*type: a free slot, a used slot, and a
    /// slot beyond the current capacity.
    /// </summary>
    public string[] useSpriteName;
    public UISpriteList[] m_use;
    public UIButton m_resetBtn;

    public GameObject m_gardenUnitPrefab;

    /// <summary>
    /// Played all at once as soon as a reset request is posted, without waiting for a reply.
    /// </summary>
    public List<EffectPlayer> m_resetEffect;

    /// <summary>
    /// Index of the garden type currently shown; crop and reset requests are sent for this type.
    /// </summary>
    private GardenType m_type;
    /// <summary>
    /// Template of the last clicked row; the confirm handlers and HandleGainResponse read it later.
    /// </summary>
    private int m_curTemplate;

    public UIWarningMsg m_gropCheckMsg;
    public UIWarningMsg m_gainVIPCheckMsg;
    public UIWarningMsg m_gainSuccessMsg;
    public UIWarningMsg m_gainFailMsg;
    public UIWarningMsg m_resetCheckMsg;
    public UIWarningMsg m_resetFreeCheckMsg;
    public UIWarningMsg m_gainVIPCoinNotEnough;
    public UIWarningMsg m_gainVIPLVNotEnough;

    /// <summary>
    /// One list per garden type, indexed by (int)GardenType; Start creates the three lists and the
    /// first OnQueryGarden call fills them.
    /// </summary>
    List<List<GardenUnit>> m_units = new List<List<GardenUnit>>();
    // Use this for initialization
    void Start()
    {
        EventDelegate.Add(GardenDataManager.Ins.onQueryGardenInfo, OnQueryGardenInfo);
        EventDelegate.Add(GardenDataManager.Ins.onQueryGarden, OnQueryGarden);

        WebResponseDispatcher.Register("GardenGainResponse", HandleGainResponse);

        // The lists must exist before OnQueryGardenInfo runs, because it calls OnQueryGarden,
        // which reads m_units[0].
        for (int i = 0; i < 3; ++i )
        {
            m_units.Add(new List<GardenUnit>());
        }
        // OnQueryGardenInfo already ends with OnQueryGarden, so the next call re-applies every row
        // again through the refresh branch.
        OnQueryGardenInfo();
        OnQueryGarden();
    }
	
    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Unsubscribes from the data manager and dispatcher first so no later event reaches this
    /// panel, then destroys every instantiated row.
    /// </summary>
    void OnDestroy()
    {
        EventDelegate.Remove(GardenDataManager.Ins.onQueryGardenInfo, OnQueryGardenInfo);
        EventDelegate.Remove(GardenDataManager.Ins.onQueryGarden, OnQueryGarden);

        WebResponseDispatcher.UnRegister("GardenGainResponse", HandleGainResponse);
        for (int i = 0; i < 3; ++i)
        {
            for (int j = 0; j < m_units[i].Count; ++ j)
            {
                if (null != m_units[i][j] && null!=m_units[i][j].gameObject)
                {
                    Destroy(m_units[i][j].gameObject);
                }
            }
            m_units[i].Clear();
        }
        m_units.Clear();
        this.m_selfAniCallback.Clear();
        this.m_selfAniCallback = null;
        this.m_cardBag = null;
        this.m_views = null;
        this.m_titles = null;
        this.m_curLevel = null;
        this.m_curExp = null;
        this.m_maxExp = null;
        this.m_expBar = null;
        this.useSpriteName = null;
        this.m_use = null;
        this.m_resetBtn = null;
        this.m_gropCheckMsg = null;
        this.m_gainVIPCheckMsg = null;
        this.m_gainSuccessMsg = null;
        this.m_gainFailMsg = null;
        this.m_resetCheckMsg = null;
        this.m_gainVIPCoinNotEnough = null;
        this.m_gainVIPLVNotEnough = null;
        this.m_resetEffect.Clear();
        this.m_resetEffect = null;
    }


    /// <summary>
    /// Re-shows the current type, then for each of the three types sets the level, the experience
    /// within the current level, and the capacity pips, and finally re-applies the rows.
    /// </summary>
    public void OnQueryGardenInfo()
    {
        Apply(m_type);
        GardenInfo info = GardenDataManager.Ins.GetGardenInfo();
        for (int i = 0; i < 3; ++i)
        {
            m_curLevel[i].Number = info.subLevel[i];
            // GardenExpNeed is read as cumulative totals: with subLevel 2, subExp 150,
            // GardenExpNeed[1]=100 and [2]=250, current shows 50 and the next line's maximum shows
            // 150, so the bar fills a third; at MAX_GARDEN_SUBLEVEL or above both show 0.
            m_curExp[i].Number = Define.MAX_GARDEN_SUBLEVEL <= info.subLevel[i] ? 0 
                 : info.subLevel[i] > 0 ? info.subExp[i] - DataManager.Config.GardenExpNeed[info.subLevel[i] - 1] : info.subExp[i];
            m_maxExp[i].Number = Define.MAX_GARDEN_SUBLEVEL <= info.subLevel[i] ? 0
                 : info.subLevel[i] > 0 ? DataManager.Config.GardenExpNeed[info.subLevel[i]] - DataManager.Config.GardenExpNeed[info.subLevel[i] - 1] : DataManager.Config.GardenExpNeed[info.subLevel[i]];
            // A zero maximum leaves the previous fill in place rather than dividing by zero.
            if (m_maxExp[i].Number > 0)
            {
                m_expBar[i].fillAmount = (float)m_curExp[i].Number / (float)m_maxExp[i].Number;
            }
            
            for (int j = 0; j < m_use[i].m_list.Length; ++j )
            {
                // Capacity comes from the GardenCapacity row for info.Level, or from its last row
                // once Level reaches MAX_GARDEN_LEVEL. With capacity 4, useCount 1 and five pips,
                // pips 0 to 2 get the free sprite, pip 3 the used sprite and pip 4 the
                // beyond-capacity sprite.
                if (j < (info.Level >= Define.MAX_GARDEN_LEVEL ? DataManager.Config.GardenCapacity[DataManager.Config.GardenCapacity.Count-1][i] : DataManager.Config.GardenCapacity[info.Level][i]))
                {
                    m_use[i].m_list[j].spriteName = j < (info.Level >= Define.MAX_GARDEN_LEVEL ? DataManager.Config.GardenCapacity[DataManager.Config.GardenCapacity.Count - 1][i] : DataManager.Config.GardenCapacity[info.Level][i]) - info.useCount[i] ?
                         useSpriteName[3 * i] : useSpriteName[3 * i + 1];
                }
                else
                {
                    m_use[i].m_list[j].spriteName = useSpriteName[3 * i + 2];
                }
            }
            m_use[i].m_max.Number = (int)(info.Level >= Define.MAX_GARDEN_LEVEL ? DataManager.Config.GardenCapacity[DataManager.Config.GardenCapacity.Count - 1][i] : DataManager.Config.GardenCapacity[info.Level][i]);
            // Shows remaining uses, e.g. 4 - 1 = 3.
            m_use[i].m_cur.Number = m_use[i].m_max.Number - info.useCount[i];
        }

        // Reset is offered only when the shown type has at least one use spent.
        m_resetBtn.isEnabled = info.useCount[(int)m_type] > 0;
        OnQueryGarden();
    }
    /// <summary>
    /// On its first run this builds one row per template. On later runs it refreshes each existing
    /// row from its template and the current packets. Either way it ends by sorting and positioning
    /// the rows.
    /// </summary>
    public void OnQueryGarden()
    {
        if (m_units[0].Count == 0) // 第一次并且没有数据
        {
            List<GardenTemplate> templates = DataManager.instance.GetStorage<GardenTemplateStorage>().GetAll();
            List<GardenPacket> gardenPackets = GardenDataManager.Ins.GetGardens();

            foreach(var gt in templates)
            {
                GameObject obj = Instantiate(m_gardenUnitPrefab) as GameObject;
                // Each row is parented under its template type's scroll view and joins the
                // matching list in m_units.
                obj.transform.parent = m_views[(int)gt.m_type].transform;
                obj.transform.localScale = Vector3.one;
                obj.transform.localRotation = Quaternion.identity;
                GardenUnit unit = obj.GetComponent<GardenUnit>();
                unit.Apply(gt);
                unit.mGainEvent += OnClickGain;
                unit.mCropEvent += OnClickCrop;
                m_units[(int)gt.m_type].Add(unit);
                
                // A template with a matching packet is shown as planted; without one it shows the
                // empty state.
                if (gardenPackets.Exists(content => content.template == gt.ID))
                {
                    GardenPacket packet = gardenPackets.Find(content => content.template == gt.ID);
                    unit.Apply(packet);
                }
                else
                {
                    unit.ApplyDefaultPacket();
                }
            }
        }
        else // 分发数据
        {
            List<GardenPacket> gardenPackets = GardenDataManager.Ins.GetGardens();
            foreach (var unitList in m_units)
            { 
                foreach(var unit in unitList)
                {
                    // Re-applying the template first updates the lock state against the current
                    // sublevel; the packet or default state is then applied on top.
                    unit.ApplyAgain();
                    if (gardenPackets.Exists(content => content.template == unit.m_templateid))
                    {
                        GardenPacket packet = gardenPackets.Find(content => content.template == unit.m_templateid);
                        unit.Apply(packet);
                    }
                    else
                    {
                        unit.ApplyDefaultPacket();
                    }
                }
            }
        }
        AdjustUnitPos();
    }

    /// <summary>
    /// Stacks each type's sorted rows downward from y=170. An inactive row takes 280 units and an
    /// active one 384, so rows ordered active, active, inactive land at 170, -214 and -598.
    /// </summary>
    private void AdjustUnitPos()
    {
        for (int i = 0; i < 3; ++i )
        {
            m_units[i].Sort(SortGardenUnit);
            float sum = 0;
            for (int j = 0; j < m_units[i].Count; ++j )
            {
                m_units[i][j].transform.localPosition = Vector3.up * (170 - sum);
                sum += 280 + (m_units[i][j].m_bActive ? 104 : 0);
            }
            // 调整Scroview位置
            m_views[i].UpdatePosition();
            // The scroll view is refreshed after rows move so its bounds and scrollbars match the
            // new content.
            m_views[i].UpdateScrollbars(true);
            m_views[i].RestrictWithinBounds(false);
        }
    }

    /// <summary>
    /// Puts active (planted) rows first, then orders by ascending template ID.
    /// </summary>
    private int SortGardenUnit(GardenUnit a_unit1, GardenUnit a_unit2)
    {
        if (a_unit1.m_bActive != a_unit2.m_bActive)
        {
            return a_unit1.m_bActive ? -1 : 1;
        }
        return a_unit1.m_templateid.CompareTo(a_unit2.m_templateid);
    }

    /// <summary>
    /// Shows the given type and plays the panel animation only when that type's sublevel is above
    /// zero and no more than FEEDBACK_HOUR hours have passed since its feedbackDate; otherwise it
    /// does nothing.
    /// </summary>
    public void OpenGarden(GardenType a_type)
    {
        GardenInfo info = GardenDataManager.Ins.GetGardenInfo();
        if(info.subLevel[(int)a_type] <= 0)
        {
            return;
        }

        if ((TempDataManager.Ins.Now - info.feedbackDate[(int)a_type]).TotalHours > Define.FEEDBACK_HOUR)
        {
            return;
        }
        Apply(a_type);
        m_resetBtn.isEnabled = info.useCount[(int)m_type] > 0;
        m_selfAniCallback.Execute();
    }

    /// <summary>
    /// Stores the type and shows only that type's title and the grandparent object of its scroll
    /// view, hiding the other two.
    /// </summary>
    private void Apply(GardenType a_type)
    {
        m_type = a_type;
        for (int i = 0; i < 3; ++i )
        {
            m_titles[i].SetActive(i == (int)m_type);
            m_views[i].transform.parent.parent.gameObject.SetActive(i == (int)m_type);
        }
    }

    #region 领取
    /// <summary>
    /// Harvesting early is a VIP gain: if fewer than the template's m_useMinute minutes have passed
    /// since startDate, it costs GARDEN_REFRESH_COST shop coins. Without enough coins only a
    /// warning shows; otherwise a confirm appears whose yes calls OnClickGainSure with its default
    /// VIP flag of true. A ripe crop is requested at once as a normal gain.
    /// </summary>
    public void OnClickGain(int a_template)
    {
        m_curTemplate = a_template;
        GardenPacket packet = GardenDataManager.Ins.GetGardens().Find(content => content.template == a_template);

        GardenTemplate temp = DataManager.instance.GetStorage<GardenTemplateStorage>().GetAt(m_curTemplate);
        DateTime start;
        // If startDate does not parse, start is DateTime.MinValue, so the elapsed time is huge and
        // the normal gain branch is taken.
        DateTime.TryParse(packet.startDate, out start);
        if((TempDataManager.Ins.Now - start).TotalMinutes < temp.m_useMinute)
        {
            if (!UserProfileManager.Ins.IsCoinEnough(CoinDef.SHOP, Define.GARDEN_REFRESH_COST))
            {
                WarningSystem.Instance.ShowWarningMessage(m_gainVIPCoinNotEnough);
                return;
            }
            WarningSystem.Instance.ShowWarningMessageYesNo(m_gainVIPCheckMsg.title.Name, string.Format(m_gainVIPCheckMsg.content.Name, Define.GARDEN_REFRESH_COST), null,
                                                () => OnClickGainSure());

        }
        else
        {
            OnClickGainSure(false);
        }
    }

    /// <summary>
    /// Posts the gain for m_curTemplate; HandleGainResponse receives the reply.
    /// </summary>
    public void OnClickGainSure(bool bVIP = true)
    {
        GardenGainRequest requset = new GardenGainRequest();
        requset.template = m_curTemplate;
        requset.VIP = bVIP;
        UnityWebRequest.Instance.Post(requset, true);
    }

    #endregion
    #region 种植
    /// <summary>
    /// Stores the template, opens a yes/no confirm that leads to OnClickCropSure, and shows the
    /// picture of the item the template yields.
    /// </summary>
    public void OnClickCrop(int a_template)
    {
        m_curTemplate = a_template;
        WarningSystem.Instance.ShowWarningMessageYesNo(m_gropCheckMsg, OnClickCropSure);

        GardenTemplate temp = DataManager.instance.GetStorage<GardenTemplateStorage>().GetAt(m_curTemplate);
        ItemTemplate item = temp.m_bindtemplate.Get();
        WarningSystem.Instance.ShowWarningPicture(item.Desc);
    }
    /// <summary>
    /// Hands the shared card bag an external multi-select of the template's m_member cards; the
    /// result or cancel comes back to the two handlers below.
    /// </summary>
    public void OnClickCropSure()
    {
        GardenTemplate temp = DataManager.instance.GetStorage<GardenTemplateStorage>().GetAt(m_curTemplate);
        m_cardBag.m_bOuter = false;
        m_cardBag.m_bOuterMulti = true;
        // Plain assignment replaces any handlers the card bag held; both return handlers remove
        // them again with -=.
        m_cardBag.mOuterMultiClickEvent = OnCardBagCropReturn;
        m_cardBag.mOuterCanelEvent = OnCardBagCropReturnCancel;
        m_cardBag.OnEnterPanel(true);
        // The cancel button stands in for the exit button while selecting; both return handlers
        // swap them back.
        m_cardBag.m_cancelBtnObj.SetActive(true);
        m_cardBag.m_exitBtnObj.SetActive(false);
        m_cardBag.m_multiNeed = temp.m_member;
        m_cardBag.OuterMultiSelect(false, temp.m_member);
        m_cardBag.m_selfAniCallback.Execute();
    }

    /// <summary>
    /// Restores the card bag's normal mode, plays this panel's animation, and posts a crop request
    /// with the chosen card IDs for m_curTemplate in the shown type.
    /// </summary>
    public void OnCardBagCropReturn(List<int> a_list)
    {
        m_cardBag.m_bOuterMulti = false;
        m_cardBag.m_cancelBtnObj.SetActive(false);
        m_cardBag.m_exitBtnObj.SetActive(true);
        m_cardBag.mOuterMultiClickEvent -= OnCardBagCropReturn;
        m_cardBag.mOuterCanelEvent -= OnCardBagCropReturnCancel;
        m_selfAniCallback.Execute();
        GardenCropRequest requset = new GardenCropRequest();
        requset.template = m_curTemplate;
        requset.type = (int)m_type;
        requset.member = a_list;
        UnityWebRequest.Instance.Post(requset, true);
    }
    /// <summary>
    /// Restores the card bag the same way as a confirmed selection but sends nothing.
    /// </summary>
    public void OnCardBagCropReturnCancel()
    {
        m_cardBag.m_bOuterMulti = false;
        m_cardBag.m_cancelBtnObj.SetActive(false);
        m_cardBag.m_exitBtnObj.SetActive(true);
        m_cardBag.mOuterMultiClickEvent -= OnCardBagCropReturn;
        m_cardBag.mOuterCanelEvent -= OnCardBagCropReturnCancel;
        m_selfAniCallback.Execute();
    }

    #endregion

    /// <summary>
    /// An empty body is ignored. On success the message names the template's bound item and shows
    /// its picture; on failure the fail message shows.
    /// </summary>
    public void HandleGainResponse(string jsonText)
    {
        if (jsonText.Length > 0)
        {
            QueryGainResponse res = JsonConverter.ToObject<QueryGainResponse>(jsonText);
            if (res.success)
            {
                GardenTemplate temp = DataManager.instance.GetStorage<GardenTemplateStorage>().GetAt(m_curTemplate);
                ItemTemplate item = temp.m_bindtemplate.Get();
                WarningSystem.Instance.ShowWarningMessage(m_gainSuccessMsg.title.Name, string.Format(m_gainSuccessMsg.content.Name, 
                        item.Desc.Name));
                WarningSystem.Instance.ShowWarningPicture(item.Desc);
            }
            else
                WarningSystem.Instance.ShowWarningMessage(m_gainFailMsg);
        }
    }

    /// <summary>
    /// With garden_refresh at 1 or more, the confirm quotes GARDEN_RESET_COST. Below that it quotes
    /// the free resets left as 1 - garden_refresh, so 0 shows 1. Both paths lead to
    /// OnResetGardenSure.
    /// </summary>
    public void OnResetGarden()
    {
        GardenInfo info = GardenDataManager.Ins.GetGardenInfo();

        if (info.garden_refresh >= 1)
            WarningSystem.Instance.ShowWarningMessageYesNo(m_resetCheckMsg.title.Name, string.Format(m_resetCheckMsg.content.Name, Define.GARDEN_RESET_COST),
                                                null, OnResetGardenSure);
        else
            WarningSystem.Instance.ShowWarningMessageYesNo(m_resetFreeCheckMsg.title.Name, string.Format(m_resetFreeCheckMsg.content.Name, 1 - info.garden_refresh),
                                                null, OnResetGardenSure);

    }

    /// <summary>
    /// Posts the reset for the shown type and starts the reset effects immediately.
    /// </summary>
    public void OnResetGardenSure()
    {
        GardenResetRequest requset = new GardenResetRequest();
        requset.type = (int)m_type;
        UnityWebRequest.Instance.Post(requset, true);
        m_resetEffect.ForEach(content => { content.PlayEffect(); });
    }
}
