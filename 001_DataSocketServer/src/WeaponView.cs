using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The weapon bag list: one WeaponUnit row per weapon, reporting opens, holds and sell toggles.
/// </summary>
public class WeaponView : ReuseListView<WeaponUnit, Weapon>
{
    public delegate void WeaponEvent(int a_id);
    public delegate void SellEvent(int a_id, bool a_bToggle);
    public delegate void ResetSellEvent();

    public WeaponEvent mOpenWeaponEvent;
    public WeaponEvent mHoldEvent;
    public SellEvent mSellEvent;
    public ResetSellEvent mResetSellEvent;

    public void Start()
    {
        Init();
    }

    /// <summary>
    /// Sort index 0 star, 1 attack, 2 HP, 3 heal, 4 newest.
    /// </summary>
    protected override void CustomInit()
    {
        // Added only once, so a repeated Init does not double the list. The order must stay the
        // sort index order.
        if (m_sortMethods.Count == 0)
        {
            m_sortMethods.Add(new ReuseListSortDecorate<Weapon>((x, y) => x.Star.CompareTo(y.Star)));
            m_sortMethods.Add(new ReuseListSortDecorate<Weapon>((x, y) => x.Attack.CompareTo(y.Attack)));
            m_sortMethods.Add(new ReuseListSortDecorate<Weapon>((x, y) => x.HP.CompareTo(y.HP)));
            m_sortMethods.Add(new ReuseListSortDecorate<Weapon>((x, y) => x.Heal.CompareTo(y.Heal)));
            // Newest sorts by m_id, so a larger id counts as newer.
            m_sortMethods.Add(new ReuseListSortDecorate<Weapon>((x, y) => x.m_id.CompareTo(y.m_id)));
        }
    }

    protected override void CustomApplyListEachUnit(GameObject a_item, int a_index)
    {
        // Rows stack downward one m_columHeight apart. Example: start 0 and height 120 put row 2
        // at y -240.
        a_item.transform.localPosition = (m_columStartHeight - m_columHeight * a_index) * Vector3.up;
    }

    protected override void CustomApplyListAfter()
    {
        // Raised after every list apply, so listeners can reset their sell choices.
        if (mResetSellEvent != null)
            mResetSellEvent();
    }

    public void ClearToggle()
    {
        // Loops over a copy of the keys, since the loop writes into m_list_state.
        foreach (Weapon key in new List<Weapon>(m_list_state.Keys))
        {
            // Read, changed and stored back, which a value type needs.
            TPacketState state = m_list_state[key];
            state.bToggle = false;
            m_list_state[key] = state;
        }
        ApplyStateToItems();
    }

    public void OnBtnClick(int a_id)
    {
        if (mOpenWeaponEvent != null)
            mOpenWeaponEvent(a_id);
    }

    public void OnBtnHold(int a_id)
    {
        if (mHoldEvent != null)
            mHoldEvent(a_id);
    }

    public void OnSell(int a_id, bool a_bToggle)
    {
        // a_id must belong to a weapon in m_list, or the state lookup fails.
        Weapon weapon = m_list.Find(content => content.m_id == a_id);
        TPacketState state = m_list_state[weapon];
        state.bToggle = a_bToggle;
        m_list_state[weapon] = state;
        if (mSellEvent != null)
            mSellEvent(a_id, a_bToggle);
    }
}
