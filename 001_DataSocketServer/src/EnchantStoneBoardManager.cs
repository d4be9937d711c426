/*
 * Lists the player's enchant stones in one reusable list view, optionally narrowed to a single
 * enchant type, and passes a tapped stone's id to the weapon bag manager. Start sets up the first
 * view and the filter buttons, then runs an unfiltered query. OnQueryStone fetches the list from
 * EnchantStoneManager, attaches the click callback once, applies and sorts the data, and toggles
 * an empty-state object. Filter buttons call Filter with their GameObject name, which picks the
 * type and flips the filter panel's "Show" animator flag; the first button only toggles the panel
 * through FilterTab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnchantStoneBoardManager : ReuseListBoard<EnchantStoneView,EnchantStone> {
    public WeaponBagManager m_manager;
    
    
    public GameObject m_filterBtn;
    public int m_filterCount;
    public GameObject m_noEnchantStone;

    private EnchantStone m_enchantStone;
    private List<EnchantStone> m_enchantStones;
    private Animator m_filterAnimator;
    
    // Use this for initialization
    void Start() {
        Init();
        Views[0].SetActive(true);
        InitialFilterBtn();
        m_enchantStones = new List<EnchantStone>();
        OnQueryStone();
        Tab("0");
    }

    public override void OnDestroy() {
        base.OnDestroy();
    }

    public void OnEnter() {
        OnQueryStone();
    }
    //把所有属性的石头列出来，包括未装备
    public void OnQueryStone(EnchantType m_etype = EnchantType.NONE) {
        // The default NONE is what Start, OnEnter and the "0" filter case request; m_enchantStones
        // is replaced by each query.
        List<EnchantStone> m_enstone = new List<EnchantStone>(); // 根据类型判定要排出来什么（none是根据放进来的数据）
        m_enchantStones = EnchantStoneManager.Ins.GetEnchantStoneListByEnchantType(m_etype, false); // 根据类型判定要排出来什么（none是根据放进来的数据）
        m_enstone = m_enchantStones;
        
        // 刷新类型
        if (ReuseViews[0].mEncahntEvent == null) {
            // The null check keeps clickStone from being subscribed again on every requery, so one
            // tap reaches it once.
            ReuseViews[0].mEncahntEvent += clickStone;
        }
        ReuseViews[0].Apply(m_enstone);
        ReuseViews[0].OnEnable();
        // The empty-state object is active only when the query returned zero stones.
        if (m_enchantStones.Count == 0) {
            m_noEnchantStone.SetActive(true);
		} else {
			m_noEnchantStone.SetActive(false);
		}

        // Sort method 0 is the SortByAttack entry that EnchantStoneView adds in CustomInit.
        ReuseViews[0].Sort(0,false);
    }

    public void clickStone(int id) {
        // The selected id is written to nowClickStone before CheckEnchant is called.
        m_manager.nowClickStone = id;
        m_manager.CheckEnchant();
    }

    private void InitialFilterBtn() {
        // Takes the first Animator among the children, inactive ones included; this indexing
        // throws if none exists.
        m_filterAnimator = m_filterBtn.GetComponentsInChildren<Animator>(true)[0]; // 设置容器框的动阿卡
        UIButton[] btnAry = m_filterBtn.GetComponentsInChildren<UIButton>(true);
        int index = 0;
        //按类型排序的按钮，首位固定特殊
        foreach (UIButton content in btnAry) {
            // Button 0 toggles the panel, buttons 1 to m_filterCount call Filter, and the rest are
            // hidden; with m_filterCount 4 and six buttons, buttons 1–4 filter and button 5 is
            // hidden.
            if (index == 0) {
                EventDelegate.Add(content.onClick, FilterTab);
            }
            else if (index <= m_filterCount) {
                EventDelegate callback = new EventDelegate(this, "Filter");
                // The parameter binds the button transform's name, so each filter button's
                // GameObject must be named one of Filter's case strings "0"–"4".
                EventDelegate.Parameter name = new EventDelegate.Parameter(content.transform, "name");
                callback.parameters.SetValue(name, 0);
                EventDelegate.Add(content.onClick, callback);
            }
            else {
                content.gameObject.SetActive(false);
            }
            index++;
        }
    }
    //将容器收回去并刷新数据让之相对应
    public void Filter(string a_index) {
        switch (a_index) {
            case "0":
                OnQueryStone();
                break;
            case "1":
                OnQueryStone(EnchantType.ATK);
                break;
            case "2":
                OnQueryStone(EnchantType.CRI);
                break;
            case "3":
                OnQueryStone(EnchantType.HEAL);
                break;
            case "4":
                OnQueryStone(EnchantType.HP);
                break;
        }
        // The flag flips on every call, including names that match no case and leave the list
        // unchanged.
        m_filterAnimator.SetBool("Show", !m_filterAnimator.GetBool("Show"));
    }

    public void FilterTab() { // 设置动阿卡
        // Depth is chosen from the flag before it flips: currently shown gives 3, hidden gives 1.
        m_filterAnimator.gameObject.GetComponent<UISprite>().depth = m_filterAnimator.GetBool("Show") ? 3 : 1;
        m_filterAnimator.SetBool("Show", !m_filterAnimator.GetBool("Show"));
    }
}
