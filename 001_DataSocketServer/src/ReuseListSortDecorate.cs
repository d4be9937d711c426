/*
 * Wraps a Comparison delegate as an IComparer whose result is multiplied by a stored sign, so one
 * comparer can sort in either direction. The one-way subclass ignores that sign. The list view
 * base class keeps these comparers in its sort-method list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReuseListSortDecorate<TPacket> : IComparer<TPacket> where TPacket : System.IComparable<TPacket>, System.IEquatable<TPacket>
{
    protected System.Comparison<TPacket> m_compare;
    /// <summary>
    /// Sign applied to every comparison: -1 inverts the delegate's order and +1 keeps it. The
    /// default of -1 means IsReverse starts out true.
    /// </summary>
    protected int m_order = -1;

    public ReuseListSortDecorate()
    {
    }

    public ReuseListSortDecorate(System.Comparison<TPacket> a_compare, int a_defaultOrder = -1)
    {
        m_compare = a_compare;
        m_order = a_defaultOrder;
    }

    public virtual int Compare(TPacket x, TPacket y)
    {
        return m_order * m_compare(x, y);
    }

    public void Reverse()
    {
        // Flips between -1 and +1, so two calls restore the original direction.
        m_order *= -1;
    }

    public bool IsReverse()
    {
        return (m_order == (-1));
    }

    public void ForceSetReverse(bool a_bReverse)
    {
        if (a_bReverse)
        {
            m_order = -1;
        }
        else
        {
            m_order = +1;
        }
    }

    ~ReuseListSortDecorate()
    {
        m_compare = null;
    }
}

public class ReuseListOneWaySortDecorate<TPacket> : ReuseListSortDecorate<TPacket> where TPacket : System.IComparable<TPacket>, System.IEquatable<TPacket>
{
    public ReuseListOneWaySortDecorate(System.Comparison<TPacket> a_compare)
        : base(a_compare, -1)
    {
    }

    /// <summary>
    /// Returns the delegate result unchanged, so Reverse and ForceSetReverse still change m_order
    /// but no longer affect sorting.
    /// </summary>
    public override int Compare(TPacket x, TPacket y)
    {
        return m_compare(x, y);
    }
}
