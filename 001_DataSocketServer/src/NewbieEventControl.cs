/*
 * Runs the onActive delegates when the newbie conditions become satisfied, and the onDeActive
 * delegates when they stop being satisfied. Both lists are hidden from the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewbieEventControl : NewbieActiveControl
{
    [HideInInspector]
    public List<EventDelegate> onActive = new List<EventDelegate>();

    [HideInInspector]
    public List<EventDelegate> onDeActive = new List<EventDelegate>();

    protected override void OnStateChanged(bool a_bFitCondition)
    {
        if (a_bFitCondition)
        {
            EventDelegate.Execute(onActive);
        }
        else
        {
            EventDelegate.Execute(onDeActive);
        }
    }
}
