/*
 * Routes the Escape key to back handlers: components add callbacks to onBack, and each Escape
 * press runs only the last one added; with none present it asks for exit confirmation and quits
 * when the player says yes.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackButtonCenter : MonoBehaviour {
    public UIWarningMsg m_exitMsg;
    private static BackButtonCenter m_instance = null;
    public static BackButtonCenter Ins
    {
        get
        {
            return m_instance;
        }
    }
    public List<EventDelegate> onBack = new List<EventDelegate>();
    #region UnityLifeCycle

    void Awake()
    {
        // The first instance to wake becomes Ins; later instances leave it unchanged.
        if (m_instance == null)
        {
            m_instance = this;
        }
    }

    void OnDestroy()
    {
        if (m_instance == this)
        {
            onBack.Clear();
            onBack = null;
            m_instance = null;
        }
    }
    #endregion

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (onBack.Count <= 0)
            {
                WarningSystem.Instance.ShowWarningMessageYesNo(m_exitMsg, ExitSure, null);
            }
            else
            {
                // The last added handler wins, so the most recently enabled screen gets the back
                // press.
                onBack[onBack.Count - 1].Execute();
            }
        }
    }
    public void Add(EventDelegate.Callback a_event)
    {
        EventDelegate.Add(onBack, a_event);
    }

    public void Remove(EventDelegate.Callback a_event)
    {
        EventDelegate.Remove(onBack, a_event);
    }

    public void ExitSure()
    {
        Application.Quit();
    }
}
