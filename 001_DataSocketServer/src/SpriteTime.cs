/*
 * Shows a count of seconds as pairs of digit sprites for hours, minutes and seconds. Setting
 * TotalSecond stores the value and converts it with TimeSpan, then each non-empty group is written
 * by Set2Digit. Hours come from TimeSpan.Hours, so whole days are dropped: 90061 seconds (1 day,
 * 1:01:01) shows 01:01:01.
 */
using System;
using UnityEngine;

public class SpriteTime : MonoBehaviour
{
    public int m_totalSecond;

    public UISprite[] m_seconds;
    public UISprite[] m_minutes;
    public UISprite[] m_hours;

    void OnDestroy()
    {
        for (int index = 0; index < m_seconds.Length; index++)
            m_seconds[index] = null;

        for (int index = 0; index < m_minutes.Length; index++)
            m_minutes[index] = null;

        for (int index = 0; index < m_hours.Length; index++)
            m_hours[index] = null;
    }
    
    public int TotalSecond
    {
        set
        {
            m_totalSecond = value;
            SetTime(m_totalSecond);
        }
    }

    void SetTime(int a_totalSecond)
    {
       TimeSpan timeSpan = TimeSpan.FromSeconds(a_totalSecond);

        // Empty arrays are skipped, so a display can leave out any group.
        if(m_seconds.Length > 0)
        {
            Set2Digit(m_seconds, timeSpan.Seconds);
        }

        if(m_minutes.Length > 0)
        {
            Set2Digit(m_minutes, timeSpan.Minutes);
        }

        if(m_hours.Length > 0)
        {
            Set2Digit(m_hours, timeSpan.Hours);
        }
    }

    /// <summary>
    /// Index 0 gets the ones digit and index 1 the tens digit, so each array used needs at least
    /// two sprites; 47 gives names "7" and "4".
    /// </summary>
    void Set2Digit(UISprite[] a_sprites, int a_number)
    {
        int rightDigit = a_number % 10;
        int leftDigit = (a_number - rightDigit) / 10;

        a_sprites[0].spriteName = rightDigit.ToString();
        a_sprites[1].spriteName = leftDigit.ToString();
    }
}
