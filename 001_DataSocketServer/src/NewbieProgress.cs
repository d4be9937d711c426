/*
 * Sets one newbie progress bit when Excute is called and all Need conditions pass. m_value is
 * 1-based: a value of n maps to bit n-1 of the mask for m_type, and 0 turns off both checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewbieProgress : MonoBehaviour
{
    public NewbieMaskType m_type;

    public int m_value;

    public bool m_bSave;

    public List<NewbieCondition> Need;

    public void Start()
    {
        // If the bit is already set at start, the component removes itself. For example, m_value 3
        // tests mask & 4.
        if (m_value > 0 &&
            (NewbieDataManager.Ins.GetNewbieMask(m_type) & (1 << (m_value - 1))) == (1 << (m_value - 1)))
        {
            Destroy(this);
        }
    }

    public void Excute()
    {
        if (Need.Count > 0)
        {
            foreach (NewbieCondition o in Need)
            {
                if (!NewbieConditionTest.Test(o))
                {
                    return;
                }
            }
        }

        // Writes only when the bit is still clear, so a set bit is not written again.
        if (m_value > 0 &&
            (NewbieDataManager.Ins.GetNewbieMask(m_type) & (1 << (m_value - 1))) == 0)
        {
            NewbieDataManager.Ins.SetNewbieMask(m_type, m_value - 1, m_bSave);
        }
    }
}
