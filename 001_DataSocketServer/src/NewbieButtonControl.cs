/*
 * Enables every listed button while the conditions hold and disables them otherwise.
 */
using UnityEngine;

public class NewbieButtonControl : NewbieActiveControl
{
    public UIButton[] m_buttons;

    protected override void OnStateChanged(bool a_bFitCondition)
    {
        foreach (UIButton btn in m_buttons)
        {
            btn.isEnabled = a_bFitCondition;
        }
    }
}
