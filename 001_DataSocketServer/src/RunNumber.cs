/*
 * Counts a label from one integer to another over m_duration, playing sound seId at most once per
 * seInterval, and raises onEnd when done.
 */
using UnityEngine;

public class RunNumber : MonoBehaviour
{
    public UILabel m_label;
    
    public float m_duration;

    public NormallCallback onEnd;

    private int m_fromNum;
    private int m_toNum;
    private float m_pastTime;
    private bool m_run;
    private float lastSoundTime;

    public float seInterval = 0.07f;
    public int seId = -1;

    void OnDestroy()
    {
        m_label = null;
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
        // On the last frame the label is written with the exact target before End runs.
        if (percent == 1.0f)
        {
            m_run = false;
        }
        float exeNum = Mathf.Lerp(m_fromNum, m_toNum, percent);
        m_label.text = Mathf.RoundToInt(exeNum).ToString();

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

    public void SetValue(int from, int to)
    {
        if (from == to)
        {
            m_label.text = to.ToString();
            // With nothing to count, End is still raised after half the duration, so chained
            // callers keep going.
            Invoke("End", m_duration / 2f);
        }
        else
        {
            m_fromNum = from;
            m_toNum = to;
            m_pastTime = 0f;
            m_run = true;
        }
    }

    public void ForceValue(int to)
    {
        m_label.text = to.ToString();
    }

    public void ForeceEnd()
    {
        // Takes effect on the next Update, but only while counting; an equal-value SetValue still
        // waits for its Invoke.
        m_pastTime = m_duration;
    }
}
