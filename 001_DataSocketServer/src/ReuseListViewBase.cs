/*
 * Holds the state shared by reuse list views: pooled item objects, data packets, a TPacketState
 * per packet looked up by equality, and sort comparers. It also provides empty virtual hooks that
 * a subclass can override around binding. OnDestroy destroys every pooled object and nulls all the
 * collections.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-packet UI flags kept across rebinding. As a struct, a changed bToggle must be written back
/// to the dictionary.
/// </summary>
public struct TPacketState
{
    public bool bToggle;
    public bool[] bCustomState;

    public void Clear()
    {
        bToggle = false;
        // Needs bCustomState to be non-null; CreatePacketState gives it one element.
        for (int i = 0; i < bCustomState.Length; i++)
        {
            bCustomState[i] = false;
        }
    }
}

public class ReuseListViewBase<TPacket> : MonoBehaviour where TPacket : System.IComparable<TPacket>, System.IEquatable<TPacket>
{
    protected GameObject m_itemPrefab;
    public List<GameObject> m_items = new List<GameObject>(); //from 0 ~
    public List<TPacket> m_list = new List<TPacket>(); //index 0 ~

    public Dictionary<TPacket, TPacketState> m_list_state = new Dictionary<TPacket, TPacketState>();
    public List<ReuseListSortDecorate<TPacket>> m_sortMethods = new List<ReuseListSortDecorate<TPacket>>();

    protected virtual void CustomInit()
    {

    }

    public virtual void OnDestroy()
    {
        if (m_items != null)
        {
            foreach (GameObject obj in m_items)
            {
                Destroy(obj);
            }
            m_items.Clear();
        }

        if (m_list != null)
        {
            m_list.Clear();
        }

        if (m_list_state != null)
        {
            m_list_state.Clear();
        }

        if (m_sortMethods != null)
        {
            m_sortMethods.Clear();
        }

        m_items = null;
        m_list = null;
        m_list_state = null;
        m_sortMethods = null;
        m_itemPrefab = null;
    }

    /// <summary>
    /// Returns 0 once OnDestroy has nulled the list.
    /// </summary>
    public int Count
    {
        get
        {
            if (m_list != null)
            {
                return m_list.Count;
            }
            else
            {
                return 0;
            }
        }
    }

    protected virtual void CustomApplyListEachUnit(GameObject a_item, int a_index)
    {

    }

    protected virtual void CustomApplyListBefore()
    {

    }

    protected virtual void CustomApplyListAfter()
    {

    }

    /// <summary>
    /// Default state has the toggle off and a single custom flag; a subclass needing more flags
    /// overrides this.
    /// </summary>
    protected virtual TPacketState CreatePacketState()
    {
        TPacketState state = new TPacketState();
        state.bToggle = false;
        state.bCustomState = new bool[1];

        return state;
    }
}
