/*
 * Keeps per-key achievement progress and three lists of locked ids in a singleton that persists
 * them through the ProtectDataManager base, under the file name set in Awake. Awake loads the
 * saved data and then fills in any list the loaded data lacks, so later lookups can call Contains
 * and iterate without null checks. A progress entry is created the first time its key is added to,
 * raised or read, so reading an unknown key also appends a zero entry. AddAch accumulates and
 * stops at Int32.MaxValue, while UpdateMax only ever raises the stored value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AchEntry
{
    /// <summary>
    /// Arg is the key an entry is found by in MustGetEntry; Progress is the summed or maximum value
    /// kept for that key.
    /// </summary>
    public int Arg;
    public int Progress;

    public AchEntry()
    {
        Arg = 0;
        Progress = 0;
    }
    public AchEntry(int arg)
    {
        Arg = arg;
        Progress = 0;
    }
}

[Serializable]
public class AchData : ProtectData
{
    public List<AchEntry> Achs;
    public List<int> LockTeamSlot;
    public List<int> LockPlayer;
    public List<int> LockEquip;
}

public class AchievementManager : ProtectDataManager<AchData>
{
    private static AchievementManager m_instance = null;

    public static AchievementManager Ins
    {
        get
        {
            return m_instance;
        }
    }

    public delegate void UnlockEvent();
    public UnlockEvent onUnlockEquip;
    public UnlockEvent onUnlockPlayer;
    public UnlockEvent onUnlockTeamSlot;

    /// <summary>
    /// Only the first instance becomes the singleton and loads data. m_data is created before Load
    /// because AssignData writes into its fields rather than replacing it, and EnsureInit follows
    /// Load because the loaded data may lack some lists.
    /// </summary>
    void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
            dataFileName = "Achievement.dat";
            m_data = new AchData();
            Load();
            EnsureInit();
        }
    }

    /// <summary>
    /// The lists are taken by reference. A list missing from the incoming data becomes null here
    /// and is replaced with an empty one by EnsureInit.
    /// </summary>
    public override void AssignData(AchData data)
    {
        m_data.Achs = data.Achs;
        m_data.LockEquip = data.LockEquip;
        m_data.LockPlayer = data.LockPlayer;
        m_data.LockTeamSlot = data.LockTeamSlot;
    }

    private void EnsureInit()
    {
        bool dirty = false;

        if (m_data.Achs == null)
        {
            m_data.Achs = new List<AchEntry>();
        }
        if (m_data.LockEquip == null)
        {
            m_data.LockEquip = new List<int>();
        }
        if (m_data.LockPlayer == null)
        {
            m_data.LockPlayer = new List<int>();
        }
        if (m_data.LockTeamSlot == null)
        {
            m_data.LockTeamSlot = new List<int>();
        }

        if (dirty)
        {
            Save();
        }
    }

    /// <summary>
    /// Does a linear search by Arg and appends a zero-progress entry on a miss, so callers always
    /// get a non-null entry. As long as entries are only added here, no key appears twice.
    /// </summary>
    private AchEntry MustGetEntry(int arg)
    {
        foreach (AchEntry entry in m_data.Achs)
        {
            if (entry.Arg == arg)
            {
                return entry;
            }
        }

        AchEntry ret = new AchEntry(arg);
        m_data.Achs.Add(ret);
        return ret;
    }

    public void AddAch(int arg, int val)
    {
        if (val == 0)
        {
            return;
        }

        AchEntry entry = MustGetEntry(arg);
        if (entry.Progress == System.Int32.MaxValue)
        {
            return;
        }
        // This add stops at the int limit instead of wrapping. With Progress 2147483000 and val
        // 1000, MaxValue minus Progress is 647, which is less than 1000, so Progress is set to
        // MaxValue rather than wrapping negative.
        if (System.Int32.MaxValue - entry.Progress < val)
        {
            entry.Progress = System.Int32.MaxValue;
        }
        else
        {
            entry.Progress += val;
        }

        WhoIsUnlock(entry);
    }

    public void UpdateMax(int arg, int val)
    {
        // Only a strictly larger val changes the entry. A missing key is still created with zero
        // progress, so a val of zero or less leaves that new zero entry in place.
        AchEntry entry = MustGetEntry(arg);

        if (entry.Progress < val)
        {
            entry.Progress = val;
            WhoIsUnlock(entry);
        }
    }

    void WhoIsUnlock(AchEntry entry)
    {
        bool isUpdate = false;
        if (isUpdate)
        {
            Save();
        }
    }

    public int GetProgress(int arg)
    {
        // Reading an unknown key adds a zero entry to the list as a side effect.
        AchEntry entry = MustGetEntry(arg);
        return entry.Progress;
    }
    
    /// <summary>
    /// The Lock lists are set up in EnsureInit when the loaded data does not hold them.
    /// </summary>
    public bool IsLockEquip( int id )
    {
        return m_data.LockEquip.Contains(id);
    }

    public bool IsLockTeamSlot( int id )
    {
        return m_data.LockTeamSlot.Contains(id);
    }

    public bool IsLockPlayer( int id )
    {
        return m_data.LockPlayer.Contains(id);
    }

    /// <summary>
    /// Returns the stored list itself, so changes made by the caller alter the data that gets
    /// saved.
    /// </summary>
    public List<int> LockedPlayer()
    {
        return m_data.LockPlayer;
    }
}
