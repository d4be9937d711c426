/*
 * Re-checks a list of NewbieActiveControl components whenever newbie progress changes or the
 * player's rank changes. It subscribes in Start, unsubscribes in OnDestroy, and runs one pass at
 * start. Controls are updated in list order, and only while they are enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewbieUpdateCenter : MonoBehaviour
{
    public List<NewbieActiveControl> m_list = new List<NewbieActiveControl>();

    // Use this for initialization
    void Start()
    {
        EventDelegate.Add(NewbieDataManager.Ins.onChange, OnChange);
        EventDelegate.Add(UserProfileManager.Ins.onSyncParam, OnChangeLevel);

        cacheLevel = UserProfileManager.Ins.Rank;

        OnChange();
    }

    void OnDestroy()
    {
        EventDelegate.Remove(NewbieDataManager.Ins.onChange, OnChange);
        EventDelegate.Remove(UserProfileManager.Ins.onSyncParam, OnChangeLevel);
    }

    /// <summary>
    /// Filters onSyncParam so that only a real rank change starts a pass. A sync at rank 5 while
    /// the cached rank is 5 does nothing.
    /// </summary>
    private int cacheLevel;
    public void OnChangeLevel()
    {
        if (UserProfileManager.Ins.Rank != cacheLevel)
        {
            cacheLevel = UserProfileManager.Ins.Rank;
            OnChange();
        }
    }

    public void OnChange()
    {
        // Passes are skipped until the newbie data is synced. A skipped pass is not queued; the
        // next event runs one.
        if (!NewbieDataManager.Ins.IsSync)
        {
            return;
        }

        foreach (NewbieActiveControl o in m_list)
        {
            if (o.enabled)
            {
                o.MyUpdate();
            }
        }
    }
}
