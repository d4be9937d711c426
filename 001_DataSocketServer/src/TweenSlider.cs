using UnityEngine;

/// <summary>
/// Moves this object's UISlider to Value at speed (a full bar per 1/speed seconds).
/// FastUpdate sets it at once.
/// </summary>
public class TweenSlider : MonoBehaviour
{
    public UISlider slider;
    public float speed = 1f;

    private float m_target;

    public float Value
    {
        get { return m_target; }
        set { m_target = value; }
    }

    void Awake()
    {
        if (slider == null)
            slider = GetComponent<UISlider>();
    }

    void Update()
    {
        slider.value = Mathf.MoveTowards(slider.value, m_target, speed * Time.deltaTime);
    }

    public void FastUpdate(float a_value)
    {
        m_target = a_value;
        slider.value = a_value;
    }
}
