/*
 * An NGUI button that also tweens the colour of a list of other GameObjects to match the button's
 * state colour. SetState starts these tweens only when the state actually changes, and then lets
 * the base button apply its own state.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIButtonTweenWithOthers : UIButton
{
    public List<GameObject> otherTweenTargets;

    public override void SetState(State state, bool instant)
    {
        if (mState != state)
        {
            UpdateLabelColor(state);//色
        }
        base.SetState(state, instant);
    }

    void UpdateLabelColor(State state)
    {
        // With no other targets, nothing is computed.
        if (otherTweenTargets.Count == 0) return;
        Color tColor = Color.white;
        switch (state)
        {
            case State.Hover:
                tColor = hover;
                break;
            case State.Pressed:
                tColor = pressed;
                break;
            case State.Disabled:
                tColor = disabledColor;
                break;
            // Normal and any other state use the button's default colour.
            default:
                tColor = mDefaultColor;
                break;
        }

        otherTweenTargets.ForEach((GameObject content) => {
            // Each target gets a colour tween with the button's duration.
            TweenColor.Begin(content, duration, tColor);
        });
    }
}
