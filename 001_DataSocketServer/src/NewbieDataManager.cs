using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NewbieData : ProtectData
{
    public List<int> masks = new List<int>();
}

/// <summary>
/// Tutorial progress: one bit mask per NewbieMaskType, synced with the server and saved to
/// Newbie.dat.
/// </summary>
public class NewbieDataManager : ProtectDataManager<NewbieData>
{
    [HideInInspector]
    public List<EventDelegate> onChange = new List<EventDelegate>();

    static NewbieDataManager m_instance = null;
    public static NewbieDataManager Ins
    {
        get { return m_instance; }
    }

    void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
            dataFileName = "Newbie.dat";
            m_data = new NewbieData();
            Load();
        }
    }

    void Start()
    {
        WebResponseDispatcher.Register("QueryNewbieResponse", QueryNewbieResponse);
    }

    void OnDestroy()
    {
        WebResponseDispatcher.UnRegister("QueryNewbieResponse", QueryNewbieResponse);
    }

    public override void AssignData(NewbieData data)
    {
        m_data.masks = data.masks;
    }

    public int GetNewbieMask(NewbieMaskType a_type)
    {
        return (int)a_type < m_data.masks.Count ? m_data.masks[(int)a_type] : 0;
    }

    /// <summary>
    /// Sets bit a_bit of the type's mask; a_save also sends the masks to the server.
    /// </summary>
    public void SetNewbieMask(NewbieMaskType a_type, int a_bit, bool a_save)
    {
        SetNewbieMask((int)a_type, 1 << a_bit, a_save);
    }

    /// <summary>
    /// Adds the bits of a_mask to the mask of type a_type.
    /// </summary>
    public void SetNewbieMask(int a_type, int a_mask, bool a_save)
    {
        while (m_data.masks.Count < (int)NewbieMaskType.Max)
            m_data.masks.Add(0);
        m_data.masks[a_type] |= a_mask;
        Save();
        if (a_save)
        {
            SyncNewbieRequest req = new SyncNewbieRequest();
            req.list = m_data.masks;
            UnityWebRequest.Instance.Post(req, false);
        }
        EventDelegate.Execute(onChange);
    }

    public void Query()
    {
        UnityWebRequest.Instance.Post(new QueryNewbieRequest(), false);
    }

    void QueryNewbieResponse(string a_json)
    {
        QueryNewbieResponse res = JsonConverter.ToObject<QueryNewbieResponse>(a_json);
        m_data.masks = res.list ?? new List<int>();
        IsSync = true;
        Save();
        EventDelegate.Execute(onChange);
    }
}
