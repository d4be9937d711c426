/*
 * Counts down from a given number of seconds. FromSeconds records the starting amount and the
 * current Time.realtimeSinceStartup; RemainSeconds subtracts the real time elapsed since then, so
 * time scale and pauses do not slow it. IsExpired turns true once the remainder drops below zero.
 * ToString shows the largest non-zero unit using localized format strings from the MainUI table.
 */
using System;
using UnityEngine;

public class StrTimeSpan
{
    private double m_beginRemain = 0;
    private float m_produceTime = 0;

    public StrTimeSpan()
    {

    }

    public void FromSeconds(double val)
    {
        m_beginRemain = val;
        // Real time since startup is used, so the countdown keeps running while Time.timeScale is
        // 0.
        m_produceTime = Time.realtimeSinceStartup;
    }

    public bool IsExpired
    {
        get
        {
            return RemainSeconds < 0.0;
        }
    }

    double RemainSeconds
    {
        get
        {
            return (m_beginRemain - (Time.realtimeSinceStartup - m_produceTime));
        }
    }

    public override string ToString()
    {
        // Example: 3725 seconds left gives 0 days and 1 hour, so the hour format receives 1 and 2.
        // After expiry the components are negative, so every test below fails and the seconds
        // format receives a negative number.
        TimeSpan timeSpan = TimeSpan.FromSeconds(RemainSeconds);

        if (timeSpan.Days > 0)
        {
            string formatDay = StringTableManager.Instance.GetString(TextCategory.MainUI, "TIME_FORMAT_DAY");
            return string.Format(formatDay, timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);
        }

        if (timeSpan.Hours > 0)
        {
            string formateHour = StringTableManager.Instance.GetString(TextCategory.MainUI, "TIME_FORMAT_HOUR");
            return string.Format(formateHour, timeSpan.Hours, timeSpan.Minutes);
        }

        if (timeSpan.Minutes > 0)
        {
            string formatMinute = StringTableManager.Instance.GetString(TextCategory.MainUI, "TIME_FORMAT_MINUTE");
            return string.Format(formatMinute, timeSpan.Minutes);
        }

        string formatSecond = StringTableManager.Instance.GetString(TextCategory.MainUI, "TIME_FORMAT_SECOND");

        return string.Format(formatSecond, timeSpan.Seconds);
    }
}
