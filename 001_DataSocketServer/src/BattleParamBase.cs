/*
 * A stat whose value is the base scaled by a percentage. The percentage starts at 100, and Modify
 * adds percentage points to it. Val recomputes only when the stat is marked dirty.
 */
using UnityEngine;

public class BattleParamBase
{
    protected bool m_dirty;

    protected int m_base;
    protected int m_modVal;

    protected int m_result;

    public BattleParamBase() { }

    public BattleParamBase(int initVal)
    {
        m_base = initVal;
        m_modVal = 100;
        m_dirty = true;
    }

    public int Val
    {
        get
        {
            if (m_dirty)
            {
                Calc();
                m_dirty = false;
            }
            return m_result;
        }
    }

    public void Modify(int val)
    {
        m_modVal += val;
        m_dirty = true;
    }

    protected virtual void Calc()
    {
        // For example, base 50 after Modify(20) gives 50 * 120 / 100 = 60.
        float p = (float)m_base * (float)m_modVal / 100.0f;
        m_result = Mathf.RoundToInt(p);
    }
}
