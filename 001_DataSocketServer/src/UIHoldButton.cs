/*
 * An NGUI button that also reacts to being held. A press schedules OnHold after HoldNeed seconds;
 * release, drag-out and disable cancel it. OnHold runs onHold once per press and marks the hold as
 * done, so the release that follows runs onHoldFinished and clears the mark. Normal press and
 * click handling still goes through the base button.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIHoldButton : UIButton {

    public List<EventDelegate> onHold = new List<EventDelegate>();

    public List<EventDelegate> onHoldFinished = new List<EventDelegate>();

    private bool holdDone;

    /// <summary>
    /// Hold time in seconds; MonoBehaviour.Invoke counts scaled time, so Time.timeScale affects it.
    /// </summary>
    public float HoldNeed = 1.2f;
    protected override void OnDisable()
    {
        // Cancelling on disable keeps a pending hold from firing on a hidden button; a hold that
        // already fired leaves holdDone set until the next release.
        if (base.IsInvoking("OnHold"))
        {
            base.CancelInvoke("OnHold");
        }
        base.OnDisable();
    }
    protected override void OnPress(bool isPressed)
    {
        base.OnPress(isPressed);

        if (isPressed)
        {
            base.Invoke("OnHold", HoldNeed);
        }
        else
        {
            if (base.IsInvoking("OnHold"))
            {
                base.CancelInvoke("OnHold");
            }

            if (holdDone)
            {
                EventDelegate.Execute(onHoldFinished);
                holdDone = false;
            }
        }
    }
    private void OnHold()
    {
        // Runs only when no other button is handling an event, and only while this button is
        // enabled and active; current is set around the callbacks, as NGUI does during its own
        // events.
        if (current == null && isEnabled == true && gameObject.activeSelf == true)
        {
            current = this;

            EventDelegate.Execute(onHold);

            current = null;

            holdDone = true;
        }
    }
    protected override void OnDragOut()
    {
        // Dragging off the button before the hold time ends cancels the hold, while onHoldFinished
        // still runs on release if the hold already fired.
        if (base.IsInvoking("OnHold"))
        {
            base.CancelInvoke("OnHold");
        }

        base.OnDragOut();
    }
    protected override void OnClick()
    {
        base.OnClick();
    }
}
