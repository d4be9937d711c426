/*
 * An additive stat whose value is the base plus all modifications, never below the minimum.
 */
using UnityEngine;

public class BattleParamAdd : BattleParamBase
{
    int m_min;

    public BattleParamAdd(int initVal, int min = 0)
    {
        m_base = initVal;
        m_min = min;
        m_modVal = 0;
        m_dirty = true;
    }

    protected override void Calc()
    {
        // For example, base 10, modifications -15 and min 0 give 0.
        m_result = Mathf.Max(m_base + m_modVal, m_min);
        m_dirty = false;
    }
}
