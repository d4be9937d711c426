/*
 * Start registers the three server replies and OnDestroy unregisters them. Callers drive
 * HandleVerSync with the server's version number. Each reply handler stores what arrived and goes
 * through Changed, which marks the data synced, sorts, saves and runs onQueryGate. A checksum that
 * does not match the local list falls back to fetching the full list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the stage records (clears, times) in step with the server and saves them to
/// GateData.dat.
/// </summary>
public class GateDataManager : ProtectDataManager<GateData>
{
    [HideInInspector]
    public List<EventDelegate> onQueryGate = new List<EventDelegate>();

    bool bCheckSum = false;

    static GateDataManager m_instance = null;
    public static GateDataManager Ins
    {
        get { return m_instance; }
    }

    void Awake()
    {
        // Only the first instance becomes Ins, names the save file, makes empty data and loads;
        // later instances skip all of this.
        if (m_instance == null)
        {
            m_instance = this;
            dataFileName = "GateData.dat";
            m_data = new GateData();
            Load();
        }
    }

    void Start()
    {
        WebResponseDispatcher.Register("QueryGateAllResponse", GetListResponse);
        WebResponseDispatcher.Register("QuerySingleStageResponse", GetStageResponse);
        WebResponseDispatcher.Register("QueryStageCheckSumResponse", GetCheckSumResponse);
    }

    void OnDestroy()
    {
        WebResponseDispatcher.UnRegister("QueryGateAllResponse", GetListResponse);
        WebResponseDispatcher.UnRegister("QuerySingleStageResponse", GetStageResponse);
        WebResponseDispatcher.UnRegister("QueryStageCheckSumResponse", GetCheckSumResponse);
    }

    /// <summary>
    /// Replaces the fields of the existing m_data instead of swapping the object.
    /// </summary>
    public override void AssignData(GateData data)
    {
        m_data.SVN = data.SVN;
        m_data.gates = data.gates;
    }

    /// <summary>
    /// The record of a stage, null when it was never played.
    /// </summary>
    public StagePacket GetGate(int a_template)
    {
        return m_data.gates.Find(x => x.m_template == a_template);
    }

    /// <summary>
    /// The highest cleared main stage; an empty record (template 0) when there is none.
    /// </summary>
    public StagePacket GetClearMainStage()
    {
        // Only a strictly larger template replaces the best, so among records of equal template
        // the first in list order wins.
        StagePacket best = new StagePacket();
        foreach (StagePacket sp in m_data.gates)
        {
            if (sp.m_success && sp.m_stageStyle == StageStyle.MAINSTAGE && sp.m_template > best.m_template)
                best = sp;
        }
        return best;
    }

    /// <summary>
    /// Works in steps over repeated calls. A version mismatch (saved 5, server 6) fetches the full
    /// list, and its reply sets SVN 6 and IsSync. With matching versions, the first call asks for a
    /// checksum. A later call that is still unsynced marks the data synced and notifies.
    /// </summary>
    public void HandleVerSync(int a_ver)
    {
        if (m_data.SVN != a_ver)
        {
            UnityWebRequest.Instance.Post(new QueryGateAllRequest());
        }
        else if (!bCheckSum)
        {
            UnityWebRequest.Instance.Post(new QueryStageCheckSumRequest());
            bCheckSum = true;
        }
        else if (!IsSync)
        {
            IsSync = true;
            EventDelegate.Execute(onQueryGate);
        }
    }

    void Changed()
    {
        IsSync = true;
        // Puts the list in StagePacket's sort order, which is also the order serialized for the
        // checksum later.
        m_data.gates.Sort();
        Save();
        EventDelegate.Execute(onQueryGate);
    }

    public void GetListResponse(string jsonText)
    {
        QueryGateAllResponse res = JsonConverter.ToObject<QueryGateAllResponse>(jsonText);
        m_data.SVN = res.SVN;
        // A null list from the server becomes empty, so Find and foreach on gates keep working.
        m_data.gates = res.list ?? new List<StagePacket>();
        Changed();
    }

    public void GetStageResponse(string jsonText)
    {
        QuerySingleStageResponse res = JsonConverter.ToObject<QuerySingleStageResponse>(jsonText);
        m_data.SVN = res.SVN;
        // Drops any old record of this stage first, so the server's record replaces it instead of
        // standing beside it.
        m_data.gates.RemoveAll(x => x.m_template == res.m_stage.m_template);
        m_data.gates.Add(res.m_stage);
        Changed();
    }

    public void GetCheckSumResponse(string jsonText)
    {
        // Rebuilds the full-list reply from local data, serializes and hashes it; a different
        // server checksum refetches everything, and a match runs Changed.
        QueryGateAllResponse holder = new QueryGateAllResponse();
        holder.SVN = m_data.SVN;
        holder.list = m_data.gates;
        if (JsonConverter.ToObject<QueryStageCheckSumResponse>(jsonText).checksum != ItemManager.CheckSum(JsonConverter.ToJson(holder)))
            UnityWebRequest.Instance.Post(new QueryGateAllRequest());
        else
            Changed();
    }
}
