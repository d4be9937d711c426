/*
 * Entries are kept unsorted in m_list. Each frame, Update first copies the due entries out, then
 * removes them, then calls them. A callback can therefore Add or Remove entries without disturbing
 * the loop in progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls each callback once when the game clock (TempDataManager.Now) reaches its time.
/// </summary>
public class GlobalTimer : MonoBehaviour
{
    public delegate void TimerCallback();

    struct Entry
    {
        public DateTime time;
        public TimerCallback callback;
    }

    List<Entry> m_list = new List<Entry>();

    static GlobalTimer m_instance = null;
    public static GlobalTimer Ins
    {
        get { return m_instance; }
    }

    void Awake()
    {
        if (m_instance == null)
            m_instance = this;
    }

    void OnDestroy()
    {
        if (m_instance == this)
            m_instance = null;
    }

    public void Add(DateTime a_time, TimerCallback a_callback)
    {
        // Duplicates are allowed; a time already past fires on the next Update.
        m_list.Add(new Entry { time = a_time, callback = a_callback });
    }

    public void Remove(TimerCallback a_callback)
    {
        // Removes every entry using this delegate, whatever its time.
        m_list.RemoveAll(x => x.callback == a_callback);
    }

    void Update()
    {
        // Needs TempDataManager.Ins; an entry at 12:00:00 fires on the first frame that Now is
        // 12:00:00 or later.
        DateTime now = TempDataManager.Ins.Now;
        List<Entry> due = m_list.FindAll(x => x.time <= now);
        m_list.RemoveAll(x => x.time <= now);
        foreach (Entry e in due)
            e.callback();
    }
}
