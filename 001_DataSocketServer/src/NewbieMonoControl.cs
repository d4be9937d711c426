/*
 * Enables every listed MonoBehaviour while the conditions hold and disables them otherwise.
 */
using UnityEngine;

public class NewbieMonoControl : NewbieActiveControl
{
    public MonoBehaviour[] m_mono;

    protected override void OnStateChanged(bool a_bFitCondition)
    {
        foreach (MonoBehaviour mono in m_mono)
        {
            mono.enabled = a_bFitCondition;
        }
    }
}
