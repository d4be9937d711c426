// Stand-in for the widget kit's tweens: the factor runs from 0 to 1 (or back) over duration
// seconds of Time.deltaTime after delay, each frame sets the tweened value, and onFinished runs at
// the end of a one-shot tween.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float mFactor;
    float mDirection = 1f;
    float mDelayLeft;
    bool mStarted;

    public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

    void Update()
    {
        // The stub runs on game time, so Time.timeScale 0 stops it, while NGUI tweens ignore the
        // time scale by default.
        float dt = Time.deltaTime;
        if (!mStarted) { mStarted = true; mDelayLeft = delay; }
        if (mDelayLeft > 0f) { mDelayLeft -= dt; return; }
        mFactor += mDirection * (duration > 0f ? dt / duration : 1f);
        if (style == Style.Loop && mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
            mDirection = -mDirection;
        }
        if (style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else Sample(mFactor, false);
    }

    /// <summary>
    /// The stub passes the clamped factor straight to OnUpdate; NGUI first shapes it with the
    /// tween's method and animation curve.
    /// </summary>
    public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
    public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T t = NGUITools.AddMissingComponent<T>(go);
        t.style = Style.Once;
        t.delay = 0f;
        t.duration = duration;
        t.mFactor = 0f;
        t.mDirection = 1f;
        t.mStarted = false;
        t.enabled = true;
        return t;
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;
    Color mColor = Color.white;

    public Color value
    {
        // Without a UIWidget the stub keeps the colour only in the tween, while NGUI's TweenColor
        // also drives lights, materials and sprite renderers.
        get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : mColor; }
        set { mColor = value; UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor c = Begin<TweenColor>(go, duration);
        c.from = c.value;
        c.to = color;
        if (duration <= 0f) { c.Sample(1f, true); c.enabled = false; }
        return c;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.alpha = Mathf.Lerp(from, to, factor);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor)); }
}
