/*
 * Runs a slider and an "n / max" label together from one value to another over m_duration. It
 * plays sound seId at most once per seInterval and raises onEnd when finished.
 */
using UnityEngine;

public class RunSliderNumber : MonoBehaviour
{
    public UILabel m_label;

    public UISlider m_slider;

    public float m_duration;

    public NormallCallback onEnd;

    private int m_fromNum;
    private int m_toNum;
    private int m_max;
    private float m_pastTime;
    private bool m_run;
    private float lastSoundTime;
    public float seInterval = 0.05f;
    public int seId = -1;

    void OnDestroy()
    {
        m_label = null;
        m_slider = null;
        onEnd = null;
    }

    void Update()
    {
        if (!m_run)
        {
            return;
        }
        m_pastTime += Time.deltaTime;
        lastSoundTime += Time.deltaTime;
        float percent = Mathf.Min(1.0f, m_pastTime / m_duration);
        if (percent == 1.0f)
        {
            m_run = false;
        }
        float exeNum = Mathf.Lerp(m_fromNum, m_toNum, percent);
        m_label.text = string.Format("{0} / {1}", Mathf.RoundToInt(exeNum), m_max);
        // The slider uses the unrounded value, so it moves smoothly while the label steps in whole
        // numbers. Example: 30.4 of 100 shows 30 and fills 0.304.
        m_slider.value = exeNum / m_max;

        if (lastSoundTime > seInterval)
        {
            lastSoundTime = 0f;
            SoundManager.Ins.Play(seId);
        }
        if (!m_run)
        {
            End();
        }
    }

    void End()
    {
        if (onEnd != null)
        {
            onEnd();
        }
    }

    public void SetValue(int from, int to, int max)
    {
        if (from == to)
        {
            m_label.text = string.Format("{0} / {1}", to, max);
            m_slider.value = (float)to / (float)max;
            // Even with no change, onEnd is raised after half the duration, which is what lets
            // RunLevel advance.
            Invoke("End", m_duration / 2f);
        }
        else
        {
            m_fromNum = from;
            m_toNum = to;
            m_max = max;
            m_pastTime = 0f;
            m_run = true;
        }
    }

    public void ForeceEnd()
    {
        // Only shortens a running animation; the next Update clamps to 1 and ends.
        m_pastTime = m_duration;
    }
}
