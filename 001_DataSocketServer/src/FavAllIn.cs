/*
 * Works out which favour items to give so that their values add up to a target, using a bounded
 * subset-sum search. SetAmount stores each item's value divided by 10. Process takes a target in
 * those units and the owned counts in the same item order, and returns how many of each item to
 * use. It searches depth-first for an exact sum and records overshooting mixes in m_result, keyed
 * by their total. If no exact sum exists it falls back to the smallest recorded overshoot.
 */
using System.Collections.Generic;
using System;

public class FavAllIn {
    private List<int> m_count;
    private List<int> m_amount;
    private List<int> m_left;
    private Dictionary<int, List<int>> m_result;
    private int m_target;
    private int m_minResult;
    
    public FavAllIn() {
        m_count = new List<int>();
        m_amount = new List<int>();
        m_result = new Dictionary<int, List<int>>();
        m_left = new List<int>();
    }
    ~FavAllIn() {
        m_count = null;
        m_amount.Clear();
        m_amount = null;
        m_result.Clear();
        m_result = null;
        m_left.Clear();
        m_left = null;
    }
    
    public void SetAmount(ref List<ItemTemplate> a_favList) {
        // Values are kept in units of 10; integer division drops any remainder.
        a_favList.ForEach(content => { m_amount.Add(content.value / 10); });
    }
    
    public List<int> Process(int a_targetVale, List<int> a_count) {
        m_target = a_targetVale;
        // List.Equals compares references, so any new count list, even one with equal contents,
        // clears the cached results.
        if (!m_count.Equals(a_count)) {
            m_result.Clear();
        }
        m_count = a_count;

        if (m_result.ContainsKey(m_target)) {
            return m_result[m_target];
        }

        int maxVal = 0;
        // When all items together cannot reach the target, every owned item is returned and cached
        // under their combined total.
        if (!IsEnough(m_target, ref m_count, ref maxVal)) {
            m_result[maxVal] = m_count;
            return m_count;
        }

        List<int> result = new List<int>(m_count);
        m_left = new List<int>(m_count);
        for (int i = 0; i < result.Count; i++) {
            result[i] = 0;
        }
        if (FindDFS(0, ref result, 0)) {
            return result;
        }
        // With no exact sum, returns the recorded overshoot closest above the target, or an empty
        // list if none was recorded.
        for (int i = m_target + 1; i <= maxVal; i++) {
            if (m_result.ContainsKey(i)) {
                return m_result[i];
            }
        }
        return new List<int>();
    }

    /// <summary>
    /// Find path to make combination from per item amount 
    /// </summary>
    /// <param name="a_step">Refer to Item</param>
    /// <param name="a_count">Refer to Count</param>
    /// <param name="a_curTotal">Refer to current total value</param>
    /// <returns>Is sum up path</returns>
    private bool FindDFS(int a_step, ref List<int> a_count, int a_curTotal) {
        if (a_step >= a_count.Count) {
            return false;
        }
        // m_left holds the counts still available after this step, which IsEnough uses to prune
        // branches; it is restored if this step fails.
        m_left[a_step] = 0;
        if (m_count[a_step] == 0) {
            return FindDFS(a_step+1, ref a_count, a_curTotal);
        }
		// Tries 0 up to the count that reaches the target with this item alone, clamped to at
		// least 1 and at most the owned count. Example: with amounts [5,3], counts [2,2] and
		// target 6, step 0 uses none of the first item and step 1 hits 6 with two of the second,
		// giving [0,2].
		int maxCnt = UnityEngine.Mathf.Clamp(Convert.ToInt32(Math.Ceiling((m_target - a_curTotal) / (float)m_amount[a_step])), 1, m_count[a_step]);
        int addTotal = 0;
        int temp = 0;
        for (int i = 0; i <= maxCnt; i++) {
            a_count[a_step] = i;
            addTotal = a_curTotal + m_amount[a_step] * i;
            
            if (m_target == addTotal) {
                if (!m_result.ContainsKey(addTotal)) {
                    m_result.Add(addTotal, new List<int>(a_count));
                }
                return true;
            } else if (m_target < addTotal) {
                if (!m_result.ContainsKey(addTotal)) {
                    m_result.Add(addTotal, new List<int>(a_count));
                }
                break;
            } else {
                if (!IsEnough(m_target - addTotal, ref m_left, ref temp)) {
                    continue;
                }
                if (FindDFS(a_step + 1, ref a_count, addTotal)) {
                    return true;
                }
            }
        }
        m_left[a_step] = m_count[a_step];
        
        a_count[a_step] = 0;
        return false;
    }
    
    /// <summary>
    /// Check is enough all item can make the target value
    /// </summary>
    /// <param name="a_target">Target value</param>
    /// <param name="a_count">Each item amounts</param>
    /// <param name="a_total">Target total value</param>
    private bool IsEnough(int a_target, ref List<int> a_count, ref int a_total) {
        a_total = 0;
        for (int i = 0; i < a_count.Count; i++) {
            a_total += a_count[i] * m_amount[i];
        }
        return a_target <= a_total;
    }
}
