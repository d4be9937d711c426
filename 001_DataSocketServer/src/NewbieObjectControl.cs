/*
 * Activates every listed GameObject while the conditions hold and deactivates them otherwise.
 */
using UnityEngine;

public class NewbieObjectControl : NewbieActiveControl
{    
    public GameObject[] m_objs;

    protected override void OnStateChanged(bool a_bFitCondition)
    {
        foreach (GameObject obj in m_objs)
        {
            obj.SetActive(a_bFitCondition);
        }
    }
}
