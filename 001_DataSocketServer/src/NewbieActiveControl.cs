/*
 * Base component that tracks whether a set of newbie conditions currently holds, and calls
 * OnStateChanged only when that answer flips. MyUpdate runs only when something outside calls it,
 * such as NewbieUpdateCenter. Subclasses override OnStateChanged to act on the new state.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("")]
public class NewbieActiveControl : MonoBehaviour
{
    [Tooltip("For Update Order")]
    [SerializeField]
    public string m_name = string.Empty;

    [Tooltip("Must Set as Default State")]
    public bool m_bFitCondtion = true;
    
    [Tooltip("Destroy self after first trigger")]
    public bool m_bOnce = false;

    public List<NewbieCondition> Need;

    public List<NewbieCondition> NotNeed;

    void Start()
    {
    }

    /// <summary>
    /// m_bFitCondtion holds the last known state, so its inspector value must match how the target
    /// starts. For example, if it is true and the conditions are true, nothing is called.
    /// </summary>
    public void MyUpdate()
    {
        if (m_bFitCondtion != IsFitCondition())
        {
            m_bFitCondtion = !m_bFitCondtion;
            OnStateChanged(m_bFitCondtion);
            if (m_bOnce)
            {
                // Disabling makes NewbieUpdateCenter skip this control from now on, so it reacts
                // to just one flip.
                enabled = false;
            }
        }
    }

    /// <summary>
    /// True only if every Need condition passes and no NotNeed condition passes. Empty lists give
    /// true.
    /// </summary>
    private bool IsFitCondition()
    {
        foreach (NewbieCondition o in Need)
        {
            if (!NewbieConditionTest.Test(o))
            {
                return false;
            }
        }

        foreach (NewbieCondition o in NotNeed)
        {
            if (NewbieConditionTest.Test(o))
            {
                return false;
            }
        }

        return true;
    }

    protected virtual void OnStateChanged(bool a_bFitCondition)
    {
    }
}
