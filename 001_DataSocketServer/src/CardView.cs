/*
 * Lists the player's cards through CardUnit rows. CustomInit registers the sort comparers,
 * CreatePacketState gives every packet seven flags, and SetState and ClearToggle rewrite those
 * flags across the whole list before pushing them to the visible rows. Rows call back into
 * OnMulti, OnBtnClick and OnBtnHold with a card id, which is looked up in the packet list and
 * reported through the public delegates. Multi-select caps how many cards can be toggled at once,
 * and each toggle reports that card's sell price.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


/// <summary>
/// A sort decorator whose comparison takes an extra stat index, so one comparer can sort by any
/// stat. The result is multiplied by m_order, so a negative order reverses it.
/// </summary>
public class CardSortByStatDecorate<TPacket> : ReuseListSortDecorate<TPacket> where TPacket : IComparable<TPacket>, IEquatable<TPacket>
{
    protected Comparison3<TPacket, ParamDef> m_compare3;
    private ParamDef m_index;

    public CardSortByStatDecorate(Comparison3<TPacket, ParamDef> a_compare, ParamDef a_index, int a_defaultOrder = -1)
        : base()
    {
        m_compare3 = a_compare;
        m_index = a_index;
        m_order = a_defaultOrder;
    }

    public override int Compare(TPacket x, TPacket y)
    {
        return m_order * m_compare3(x, y, m_index);
    }

    ~CardSortByStatDecorate()
    {
        m_compare = null;
        m_compare3 = null;
    }
}

public class CardView : ReuseListView<CardUnit, CardPacket> {
    public delegate void ClickEvent(CardPacket a_packet);
    public delegate void MultiEvent(int a_id, bool a_bToggle, int a_price);
    public delegate void ResetMultiEvent();

    public ClickEvent mClickEvent;
    public ClickEvent mHoldEvent;
    public MultiEvent mMultiEvent;
    public ResetMultiEvent mResetMultiEvent;

    private int m_multiSelectMax = Define.MAX_MULTI_SELECT;

    public void Start()
    {
        Init();
    }

    protected override void CustomInit()
    {
        // The sorters are registered only once and in a fixed order, and ForceSetReverse addresses
        // them by position: 0 level, 1 skill level, 2 template, 3 id, 4 faith, 5 team, then the
        // stat sorters, then cost.
        if(m_sortMethods.Count == 0)
        {
            m_sortMethods.Add(new ReuseListSortDecorate<CardPacket>(SortByLv, 1));
            m_sortMethods.Add(new ReuseListSortDecorate<CardPacket>(SortBySkLv, 1));
            m_sortMethods.Add(new ReuseListSortDecorate<CardPacket>(SortByTemplate, -1));
            m_sortMethods.Add(new ReuseListSortDecorate<CardPacket>(SortByID, -1));
            m_sortMethods.Add(new ReuseListSortDecorate<CardPacket>(SortByFaith, -1));
            m_sortMethods.Add(new ReuseListSortDecorate<CardPacket>(SortByTeam, -1));
            
            // Adds one stat sorter for each ParamDef value from MAX_HP while its int value stays
            // below 7. Each one is given an order of 1 instead of the default -1.
            for(ParamDef a = ParamDef.MAX_HP; (int)a < 7; ++a)
            {
                m_sortMethods.Add(new CardSortByStatDecorate<CardPacket>(SortByStat, a, 1));
            }
            
            m_sortMethods.Add(new ReuseListSortDecorate<CardPacket>(SortByCost, 1));
        }

    }
    protected override void CustomApplyListEachUnit(GameObject a_item, int a_index)
    {
        // Rows stack downwards: with a start height of 0 and a row height of 100, row 3 sits at y
        // = -300.
        a_item.transform.localPosition = (m_columStartHeight - m_columHeight * a_index) * Vector3.up;
    }
    protected override void CustomApplyListAfter()
    {
        // Runs after the list is rebuilt so listeners can reset their multi-select totals.
        if (mResetMultiEvent != null)
        {
            mResetMultiEvent();
        }
    }
    protected override TPacketState CreatePacketState()
    {
        TPacketState a;
        a.bToggle = false;
        // The seven flags match indices 0 to 6, which CardUnit.CustomApplyState reads.
        a.bCustomState = new bool[7];
        return a;
    }

    public void ClearToggle()
    {
        // Keys are copied first because writing into the dictionary while enumerating its Keys
        // would invalidate the enumeration.
        List<CardPacket> a_list_index = new List<CardPacket>(m_list_state.Keys);
        foreach (var a_cur_key in a_list_index)
        {
            var temp = m_list_state[a_cur_key];
            temp.bToggle = false;
            // TPacketState is a struct, so the modified copy must be stored back.
            m_list_state[a_cur_key] = temp;
        }
        ApplyStateToItems();
    }

    public void SetState(CardBagStat a_stat, List<int> a_list, bool a_bAll = false, bool a_bSet = false)
    {
        List<CardPacket> a_list_index = new List<CardPacket>(m_list_state.Keys);
        foreach (var a_cur_key in a_list_index)
        {
            var temp = m_list_state[a_cur_key];
            // With a_bAll or a null list, every card gets a_bSet. Otherwise a card's flag is true
            // only if its id is in the list: a list of {5, 9} sets cards 5 and 9 and clears all
            // others.
            if (a_bAll || a_list == null)
            {
                temp.bCustomState[(int)a_stat] = a_bSet;
            }
            else
            {
                temp.bCustomState[(int)a_stat] = a_list.Contains(a_cur_key.id);
            }
            m_list_state[a_cur_key] = temp;
        }
        ApplyStateToItems();
    }

    public void SetMultiSelectMax(int a_max)
    {
        m_multiSelectMax = a_max;
    }

    public void OnMulti(int a_id, bool a_bToggle)
    {
        var packet = m_list.Find((content) => { return content.id == a_id; });
        int index = m_list.FindIndex((content) => { return content.id == a_id; });
        var state = m_list_state[packet];
        // Only a real change is checked and stored. The price event at the end still fires when
        // the toggle already matched.
        if (state.bToggle != a_bToggle)
        {
            if (a_bToggle)
            {
                // Counts the cards already toggled. With a limit of 3 and three toggled, a fourth
                // toggle is refused.
                int sum = 0;
                foreach (var check_state in m_list_state.Values)
                {
                    if (check_state.bToggle)
                        ++sum;
                }
            	if (Define.MAX_MULTI_SELECT <= sum || m_multiSelectMax <= sum)
                {
                    state.bToggle = false;
                    m_list_state[packet] = state;
                    // dataTracker maps a list index to a visible item slot. The row is refreshed
                    // only if this card is on screen, so its toggle visibly unchecks.
                    if (dataTracker.ContainsKey(index))
                    {
                        var unit = m_items[(int)dataTracker[index]].GetComponent<CardUnit>();
                        unit.ApplyState( state);
                    }
                    return;
                }
            }
            state.bToggle = a_bToggle;
            m_list_state[packet] = state;
        }
        PlayerTemplate template = packet.GetPlayerTemplate();
        // The sell price comes from the generation table when generation is above 0, otherwise
        // from the inborn table of the card's template.
        int getSoul = packet.generation > 0 ? DataManager.Config.CardSellSoulByGeneration[packet.generation] : DataManager.Config.CardSellSoulByInborn[template.m_InBorn];
        mMultiEvent(a_id, a_bToggle, getSoul);
    }
    public void OnBtnClick(int a_id)
    {
        mClickEvent(m_list.Find((content) => { return content.id == a_id; }));
    }
    public void OnBtnHold(int a_id)
    {
        mHoldEvent(m_list.Find((content) => { return content.id == a_id; }));
    }

    public int SortByID(CardPacket x, CardPacket y)
    {
        // The arguments are swapped, so ids compare in descending order before the registered
        // direction is applied.
        return y.id.CompareTo(x.id);
    }

    public void ForceSetReverse(int a_index, bool a_bReverse)
    {
        m_sortMethods[a_index].ForceSetReverse(a_bReverse);
    }

    public int SortByTemplate(CardPacket x, CardPacket y)
    {
        if (x.template.CompareTo(y.template) != 0)//如果x,y的templet不相同
            return x.template.CompareTo(y.template);
        else
            return x.attribute.CompareTo(y.attribute);
    }


    public int SortByLv(CardPacket x, CardPacket y)
    {
        // The level is derived from exp and the template's inborn value. Ties fall back to
        // SortByFaith (attribute, then template), as most sorters here do.
        if (Formula.CardLevelByExp(x.exp, x.GetPlayerTemplate().m_InBorn).CompareTo(Formula.CardLevelByExp(y.exp, y.GetPlayerTemplate().m_InBorn)) != 0)
            return Formula.CardLevelByExp(x.exp, x.GetPlayerTemplate().m_InBorn).CompareTo(Formula.CardLevelByExp(y.exp, y.GetPlayerTemplate().m_InBorn));
        return SortByFaith(x, y);
    }

    public int SortBySkLv(CardPacket x, CardPacket y)
    {
        if (x.sklv.CompareTo(y.sklv) != 0)
            return x.sklv.CompareTo(y.sklv);
        return SortByFaith(x, y);
    }

    public int SortByFaith(CardPacket x, CardPacket y)
    {
        if (x.attribute.CompareTo(y.attribute) != 0)
            return x.attribute.CompareTo(y.attribute);
        return x.template.CompareTo(y.template);
    }

    public int SortByRace(CardPacket x, CardPacket y)
    {
        if (x.GetPlayerTemplate().m_race.CompareTo(y.GetPlayerTemplate().m_race) != 0)
            return x.GetPlayerTemplate().m_race.CompareTo(y.GetPlayerTemplate().m_race);
        return SortByFaith(x, y);
    }

    public int SortByCharType(CardPacket x, CardPacket y)
    {
        if (x.GetPlayerTemplate().m_charType.CompareTo(y.GetPlayerTemplate().m_charType) != 0)
            return x.GetPlayerTemplate().m_charType.CompareTo(y.GetPlayerTemplate().m_charType);
        return SortByFaith(x, y);
    }

    public int SortByInBorn(CardPacket x, CardPacket y)
    {
        if (x.GetPlayerTemplate().m_InBorn.CompareTo(y.GetPlayerTemplate().m_InBorn) != 0)
            return x.GetPlayerTemplate().m_InBorn.CompareTo(y.GetPlayerTemplate().m_InBorn);
        return SortByFaith(x, y);
    }

    public int SortByTeam(CardPacket x, CardPacket y)
    {
        // Cards in a team sort ahead of those that are not, and ties are ordered by inborn value
        // reversed.
        if (TeamManager.Ins.IsInTeam(x.id) != TeamManager.Ins.IsInTeam(y.id))
            return TeamManager.Ins.IsInTeam(x.id) ? -1 : 1;
        return -1 * SortByInBorn(x, y);
    }

    public int SortByCost(CardPacket x, CardPacket y)
    {
        if (x.GetPlayerTemplate().m_cost.CompareTo(y.GetPlayerTemplate().m_cost) != 0)
            return x.GetPlayerTemplate().m_cost.CompareTo(y.GetPlayerTemplate().m_cost);
        return SortByFaith(x, y);
    }

    public int SortByStat(CardPacket x, CardPacket y, ParamDef index)
    {
        // Compares the stat at the given index in each card's total ability.
        if (x.GetCharAttr().TotalAbility.Param[(int)index].CompareTo(y.GetCharAttr().TotalAbility.Param[(int)index]) != 0)
            return x.GetCharAttr().TotalAbility.Param[(int)index].CompareTo(y.GetCharAttr().TotalAbility.Param[(int)index]);
        return SortByFaith(x, y);
    }
}
