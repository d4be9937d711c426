/*
 * Animates an HP bar with two sliders: one jumps straight to the new ratio and the other eases to
 * it over m_duration. On a loss the fore slider jumps and the back one trails. On a gain the roles
 * swap, so the back slider leads and the fore slider catches up.
 */
using UnityEngine;

public class HPSlider : MonoBehaviour
{
    public UISlider m_foreSlider;
    public UISlider m_backSlider;
    public float m_duration;

    private UISlider m_fastSlider;
    private UISlider m_slowSlider;
    private int m_max;
    private int m_hp;
    private float m_target;
    private float m_oldTarget;
    private float m_pastTime;
    private bool m_run;

    void OnDestroy()
    {
        m_foreSlider = null;
        m_backSlider = null;
        m_fastSlider = null;
        m_slowSlider = null;
    }

    public int Max
    {
        set
        {
            m_max = value;
        }
    }

    public int HP
    {
        get { return m_hp; }
        set 
        {
            // Equal values count as a loss, so the fore slider jumps and the back slider eases.
            if (m_hp >= value)
            {
                m_fastSlider = m_foreSlider;
                m_slowSlider = m_backSlider;
                
            }
            else
            {
                m_fastSlider = m_backSlider;
                m_slowSlider = m_foreSlider;
            }
            m_hp = value;
            UpdateUI();
        }
    }

    public void Init(int maxHP)
    {
        m_max = maxHP;
        m_hp = maxHP;
        m_foreSlider.value = 1f;
        m_backSlider.value = 1f;
        m_fastSlider = m_foreSlider;
        m_slowSlider = m_backSlider;
        m_run = false;
        m_pastTime = 0f;
    }

    public void Add(int val)
    {
        // HP is capped at m_max, and an Add is always shown as a heal, whatever the sign of val.
        m_hp = Mathf.Min(m_hp + val, m_max);

        m_fastSlider = m_backSlider;
        m_slowSlider = m_foreSlider;

        UpdateUI();
    }

    public void UpdateUI()
    {
        m_target = (float)m_hp / (float)m_max;
        if (m_fastSlider == null)
        {
            m_fastSlider = m_foreSlider;
            m_slowSlider = m_backSlider;
        }
        m_fastSlider.value = m_target;
        // Easing restarts from wherever the slow slider is now, so an update in the middle of an
        // animation continues smoothly. Example: max 100, HP 100 to 60 sets fore to 0.6 and lerps
        // back from 1.0 to 0.6.
        m_oldTarget = m_slowSlider.value;
        m_run = true;
        m_pastTime = 0f;
    }

    void Update()
    {
        if (!m_run)
        {
            return;
        }
        m_pastTime += Time.deltaTime;
        float percent = m_pastTime / m_duration;
        if (percent > 1.0f)
        {
            percent = 1.0f;
            m_run = false;
        }
        m_slowSlider.value = Mathf.Lerp(m_oldTarget, m_target, percent);
    }
}
