/*
 * Animates a SpriteNumberEx on the same object from its current value to a target over m_duration
 * seconds of Time.time. TargetNum and NumOffset set the end and call Begin, which samples the
 * start value and enables the component; FixedUpdate then interpolates and writes Number each
 * step. Intermediate values are rounded up. When time passes 1 the component disables itself and
 * writes the exact target; for example, going from 10 to 20 over 1 second shows 13 at 0.25
 * seconds.
 */
using UnityEngine;

public class TweenSpriteNumEx : MonoBehaviour
{
    public float m_duration;
    SpriteNumberEx m_num;

    bool m_cached;

    float m_beginTime;
    bool m_doing;
    float m_begin;
    float m_end;
    int m_fixend;

    void OnDestroy()
    {
        m_num = null;
    }

	// Use this for initialization
	void Start ()
    {
        TryCache();
	}

	void FixedUpdate () 
    {
	    if(m_doing)
        {
            float time = (Time.time - m_beginTime) / m_duration;
            if(time > 1f)
            {
                time = 1f;
                m_doing = false;
                enabled = false;
            }

            float value = Mathf.Lerp(m_begin, m_end, time);

            // On the last step m_doing is already false, so the integer target is written
            // directly; Number still clamps it to the display's range.
            m_num.Number = m_doing ? Mathf.CeilToInt(value) : m_fixend;
        }
	}

    /// <summary>
    /// Both setters and Start can trigger the lookup, so it runs once however the tween is first
    /// used.
    /// </summary>
    void TryCache()
    {
        if(!m_cached)
        {
            m_cached = true;
            m_num = GetComponent<SpriteNumberEx>();
        }
    }

    // set target number
    public int TargetNum
    {
        set
        {
            m_end = value;
            m_fixend = value;
            Begin();
        }
    }

    // set target num with offset
    public int NumOffset
    {
        set
        {
            TryCache();
            // The offset is applied to the currently shown value, so an offset given during a
            // running tween starts from the value reached so far.
            m_end = m_num.Number + value;
            m_fixend = m_num.Number + value;
            Begin();
        }
    }

    /// <summary>
    /// Enabling here also restarts a tween that had disabled itself after finishing.
    /// </summary>
    void Begin()
    {
        enabled = true;
        TryCache();
        m_begin = m_num.Number;
        m_doing = true;
        m_beginTime = Time.time;
     }
}
