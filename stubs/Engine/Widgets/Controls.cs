// Stand-in for the widget kit's slider, scroll bar and text input: each keeps its value and runs
// its onChange delegates when the value changes.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public Transform thumb;
    public UIWidget foregroundWidget;
    public UIWidget backgroundWidget;
    public float alpha = 1f;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            // Unlike the widget kit's slider, which also moves the thumb and resizes the
            // foreground widget, this stub only stores the clamped value and runs onChange.
            EventDelegate.Execute(onChange);
        }
    }
}

public class UIScrollBar : UISlider
{
    public float barSize = 1f;
}

public class UIInput : MonoBehaviour
{
    public enum InputType { Standard, Password }

    public UILabel label;
    public InputType inputType;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            if (value == null) value = "";
            if (mValue == value) return;
            mValue = value;
            if (label != null) label.text = value;
            EventDelegate.Execute(onChange);
        }
    }
}
