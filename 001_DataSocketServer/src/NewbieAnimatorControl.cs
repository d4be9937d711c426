/*
 * Sets an Animator parameter whenever the newbie condition state flips. One event is used on
 * entering the fit state and another on leaving it.
 */
using UnityEngine;

public class NewbieAnimatorControl : NewbieActiveControl
{
    public Animator m_animator;
    public NewbieAnimatorEvent m_fitEvent;
    public NewbieAnimatorEvent m_notfitEvent;

    protected override void OnStateChanged(bool a_bFitCondition)
    {
        if (a_bFitCondition)
        {
            ProcessEvent(m_fitEvent);
        }
        else
        {
            ProcessEvent(m_notfitEvent);
        }
    }

    /// <summary>
    /// The event's type picks the Animator call. An unlisted type does nothing.
    /// </summary>
    private void ProcessEvent(NewbieAnimatorEvent a_event)
    {
        switch (a_event.m_type)
        {
            case NewbieAnimatorParamType.Int:
                m_animator.SetInteger(a_event.m_paramName, a_event.param);
                break;
            case NewbieAnimatorParamType.Bool:
                // Any param above zero gives true; zero or a negative value gives false. Trigger
                // ignores param.
                m_animator.SetBool(a_event.m_paramName, (a_event.param > 0));
                break;
            case NewbieAnimatorParamType.Trigger:
                m_animator.SetTrigger(a_event.m_paramName);
                break;
        }
    }
}
