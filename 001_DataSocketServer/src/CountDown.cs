/*
 * Repeating countdown timed with Time.realtimeSinceStartup, so Time.timeScale does not affect it.
 * After Go, each FixedUpdate recomputes the seconds left in the current interval and fires
 * onDisplaySecond, and once a full interval has passed it fires onTick and restarts from now.
 */
using UnityEngine;
using System.Collections.Generic;

public class CountDown : MonoBehaviour {

    #region Properity

    private bool m_doing = false;
    public bool Doing
    {
        get
        {
            return m_doing;
        }
    }

    [HideInInspector]
    public int displaySecond = 0;
    public int DisplaySecond
    {
        get
        {
            return displaySecond;
        }
    }

    private int lastDisplaySecond = 0;

    private int tickCount = 0;
    public int TickCount
    {
        get
        {
            return tickCount;
        }
    }

    private float lastTickTime = 0.0f;

    public float LastTickTime
    {
        get
        {
            return lastTickTime;
        }
    }

    /// <summary>
    /// Used as a divisor and modulus in FixedUpdate, so it has to be above zero before Go.
    /// </summary>
    public int tickIntervalSecond = 0;

    [HideInInspector]
    public List<EventDelegate> onDisplaySecond = new List<EventDelegate>();
    [HideInInspector]
    public List<EventDelegate> onTick = new List<EventDelegate>();
    [HideInInspector]
    public List<EventDelegate> onStop = new List<EventDelegate>();
    #endregion

    void Start()
    {
    
    }

    public void Go()
    {
        if (!m_doing)
        {
            m_doing = true;
            lastTickTime = Time.realtimeSinceStartup;
        }
    }

    public void ForceGo(int a_passedSecond)
    {
        m_doing = true;
        // Backdates the start so the timer behaves as if a_passedSecond had already elapsed, and
        // restarts even when already running.
        lastTickTime = Time.realtimeSinceStartup - a_passedSecond;
    }

    public void Stop()
    {
        if (m_doing)
        {
            m_doing = false;
            EventDelegate.Execute(onStop);
        }
    }

    void FixedUpdate()
    {
        if (!m_doing)
            return;


        if (lastTickTime > Time.realtimeSinceStartup)
            return;

        int passedSecond = Mathf.FloorToInt(Time.realtimeSinceStartup - lastTickTime);
        // Example with interval 10: 3.7 s passed floors to 3, giving 10 - 3 - 1 = 6 shown; at 10 s
        // tickCount becomes 1, onTick fires and the leftover fraction is dropped.
        displaySecond = tickIntervalSecond - (passedSecond % tickIntervalSecond)-1;

        EventDelegate.Execute(onDisplaySecond);
 
        tickCount = passedSecond / tickIntervalSecond;
        if (tickCount > 0)
        {
            EventDelegate.Execute(onTick);
            lastTickTime = Time.realtimeSinceStartup;
        }
    }
}
