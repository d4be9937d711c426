// Stand-in for the widget kit's buttons, toggles and event listener: state colours tween on the
// target widget, clicks run the onClick delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public GameObject tweenTarget;
    public Color hover = Color.white;
    public Color pressed = Color.gray;
    public Color disabledColor = Color.gray;
    public float duration = 0.2f;

    protected State mState = State.Normal;
    protected Color mDefaultColor = Color.white;
    bool mInit;

    public Color defaultColor { get { Init(); return mDefaultColor; } set { Init(); mDefaultColor = value; } }

    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

    protected void Init()
    {
        if (mInit) return;
        mInit = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        UIWidget w = tweenTarget.GetComponent<UIWidget>();
        if (w != null) mDefaultColor = w.color;
    }

    protected virtual void Awake() { Init(); }

    /// <summary>
    /// Only press and drag-out change the state here; this stub has no OnHover, so Hover is reached
    /// only through SetState, while NGUI's button colour also reacts to hovering.
    /// </summary>
    protected virtual void OnPress(bool isPressed) { if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false); }

    protected virtual void OnDragOut() { if (isEnabled) SetState(State.Normal, false); }

    protected virtual void OnDisable() { if (isEnabled) SetState(State.Normal, true); }

    public virtual void SetState(State state, bool instant)
    {
        Init();
        if (mState == state) return;
        mState = state;
        Color c = state == State.Hover ? hover : state == State.Pressed ? pressed : state == State.Disabled ? disabledColor : mDefaultColor;
        TweenColor.Begin(tweenTarget, instant ? 0f : duration, c);
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    bool mEnabled = true;
    string mNormalSprite;

    public override bool isEnabled
    {
        get { return enabled && mEnabled; }
        // The stub keeps its own flag in place of switching the collider on and off as NGUI does;
        // isEnabled reads the flag back, and OnClick checks it.
        set { mEnabled = value; SetState(value ? State.Normal : State.Disabled, false); }
    }

    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            Init();
            mNormalSprite = value;
            UISprite s = tweenTarget.GetComponent<UISprite>();
            if (s != null) s.spriteName = value;
        }
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

public class UIToggle : MonoBehaviour
{
    static List<UIToggle> list = new List<UIToggle>();

    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool mValue;

    public bool value
    {
        get { return mValue; }
        set
        {
            if (mValue == value) return;
            mValue = value;
            if (value && group != 0)
                foreach (UIToggle t in list.ToArray()) if (t != this && t.group == group) t.value = false;
            EventDelegate.Execute(onChange);
        }
    }

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }
    void OnClick() { if (enabled) value = !value; }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

    public static UIEventListener Get(GameObject go) { return NGUITools.AddMissingComponent<UIEventListener>(go); }
}
