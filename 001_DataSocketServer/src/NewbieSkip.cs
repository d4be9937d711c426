/*
 * Marks several newbie conditions as done at once. For each condition, its mask is set for its
 * type wherever not all of those bits are already set.
 */
using UnityEngine;

public class NewbieSkip : MonoBehaviour
{
    public NewbieCondition[] m_conditions;

    public bool m_bSave;

    public void Excute()
    {
        for (int i = 0; i < m_conditions.Length; i++)
        {
            if ((NewbieDataManager.Ins.GetNewbieMask(m_conditions[i].m_type) & (int)m_conditions[i].mask) != (int)m_conditions[i].mask)
            {
                // Only the last condition passes m_bSave; earlier writes pass false.
                NewbieDataManager.Ins.SetNewbieMask(
                    (int)m_conditions[i].m_type,
                    (int)m_conditions[i].mask,
                    (i == m_conditions.Length - 1 ? m_bSave : false));
            }
        }
    }
}
