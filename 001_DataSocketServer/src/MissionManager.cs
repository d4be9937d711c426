/*
 * Keeps the player's mission progress as a singleton MissionData that is saved to a file and kept
 * in step with the server. HandleVerSync picks one of three outcomes: a full fetch, a one-time
 * checksum check, or marking the data as synced. Response handlers registered in Start write into
 * m_data and set m_bQueryMissionDirty. UpdateDirty runs every second, so changes are batched into
 * one sort, save and onQueryMission broadcast per tick. Query helpers turn a template's stored
 * state into answers the UI needs: whether its gift can be claimed, whether it was already
 * claimed, and whether it is new.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionManager : ProtectDataManager<MissionData>
{
    /// <summary>
    /// Only the first instance to wake assigns itself here. Later instances skip setup, so Ins
    /// keeps pointing at the first.
    /// </summary>
    private static MissionManager m_instance = null;
    public static MissionManager Ins
    {
        get
        {
            return m_instance;
        }
    }

    private StorageObject<MissionTemplate> m_mts;

    #region UnitySystemFunction
    private void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
            // The file name and a fresh MissionData are set before Load is called.
            dataFileName = "MissionData.dat";
            m_data = new MissionData();

            Load();
        }
    }

    private void Start()
    {
        //網路連結
        WebResponseDispatcher.Register("SyncMissionDateResponse", SyncMissionDateResponse);
        WebResponseDispatcher.Register("QueryMissionAllResponse", QueryMissionAllResponse);
        WebResponseDispatcher.Register("QueryMissionCheckSumResponse", MissionCheckSumResponse);
        WebResponseDispatcher.Register("QuerySingleMissionResponse", QuerySingleMissionResponse);

        WebResponseDispatcher.Register("QueryMissionValueResponse", QueryMissionValueResponse);
        // Polls the dirty flag once per second, first after one second, until OnDestroy cancels
        // it.
        InvokeRepeating("UpdateDirty", 1f, 1f);
    }

    private void Update()
    {

    }

    /// <summary>
    /// Ensures the checksum request is sent at most once for the lifetime of this object.
    /// </summary>
    bool bCheckSum = false;
    #endregion

    bool m_bQueryMissionDirty = false;
    /// <summary>
    /// Clears the flag before broadcasting, so a response that sets it again during a listener's
    /// work is handled on the next tick.
    /// </summary>
    private void UpdateDirty()
    {
        if (m_bQueryMissionDirty == true)
        {
            m_bQueryMissionDirty = false;
            m_data.m_missions.Sort();
            Save();

            if (onQueryMission != null)
                EventDelegate.Execute(onQueryMission);
        }
    }

    public List<EventDelegate> onQueryMission = new List<EventDelegate>();

    /// <summary>
    /// Copies the three fields. The mission list is taken by reference, not copied, so later edits
    /// to m_data also affect data.m_missions.
    /// </summary>
    public override void AssignData(MissionData data)
    {
        m_data.SVN = data.SVN;
        m_data.m_missions = data.m_missions;
        m_data.synctime = data.synctime;
    }

	/// <summary>
	/// Example: a stored SVN of 2 with a_ver 3 sends a full query. With the versions equal, the
	/// first call sends the checksum query and later calls mark the data synced and dirty once. Any
	/// other case does nothing.
	/// </summary>
	public void HandleVerSync(int a_ver)
	{
		if(m_data.SVN != a_ver)
		{
			QueryMissionAllRequest t_request = new QueryMissionAllRequest();
			UnityWebRequest.Instance.Post<QueryMissionAllRequest>(t_request, true);
		}
		else if(bCheckSum == false)
		{
			QueryMissionCheckSumRequest t_request = new QueryMissionCheckSumRequest();
			UnityWebRequest.Instance.Post<QueryMissionCheckSumRequest>(t_request, true);
			
			bCheckSum = true;
		}
		else if(IsSync == false)
		{
            IsSync = true;
            m_bQueryMissionDirty = true;
		}
	}

    #region NetWork
    public void QueryMissionAllResponse(string jsonText)
    {
        // Empty text or a result that fails to parse leaves the old list in place, but the data is
        // still marked synced and dirty.
        if (jsonText.Length > 0)
        {
            QueryMissionAllResponse info = JsonConverter.ToObject<QueryMissionAllResponse>(jsonText);
            if (info != null)
            {
                m_data.SVN = info.SVN;
                m_data.m_missions = info.list;
            }
        }
        IsSync = true;

        m_bQueryMissionDirty = true;
    }

    /// <summary>
    /// True only when a packet exists, the template is open and the state is CLEAR.
    /// </summary>
    public bool CheckIfCanGetGift(MissionTemplate missionTemplate)
    {
        MissionPacket temp = GetMission(missionTemplate.ID);
        if (temp == null)
        {
            return false;
        }

        if (missionTemplate.Open == false)
        {
            return false;
        }

        if (temp.m_missionState == MissionState.CLEAR)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Here "clear" means the gift has already been taken (GETGIFT), not the CLEAR state.
    /// </summary>
    public bool CheckIfClear(MissionTemplate missionTemplate)
    {
        MissionPacket temp = GetMission(missionTemplate.ID);
        if (temp == null)
        {
            return false;
        }

        if (temp.m_missionState == MissionState.GETGIFT)
        {
            return true;
        }
        return false;
    }

    public bool CheckIfNew(MissionTemplate missionTemplate)
    {
        // A template with no stored packet counts as new.
        MissionPacket temp = GetMission(missionTemplate.ID);
        if (temp == null)
        {
            return true;
        }

        if (temp.m_missionState == MissionState.NEW)
        {
            return true;
        }
        return false;
    }

    public bool CheckTabTip(MissionOpenType a_openType, List<MissionTemplate> m_missionTemplates)
    {
        // The EVENT tab also covers FROM_START templates, which matches MissionUIManager listing
        // FROM_START on a second tab. The method returns true on the first claimable template it
        // finds.
        if (a_openType == MissionOpenType.EVENT)
        {
            List<MissionTemplate> temp = m_missionTemplates.FindAll(x => x.m_opentype == MissionOpenType.EVENT || x.m_opentype == MissionOpenType.FROM_START);
            foreach (MissionTemplate template in temp)
            {
                if (CheckIfCanGetGift(template))
                {
                    return true;
                }
            }
            return false;
        }
        else
        {
        List<MissionTemplate> temp = m_missionTemplates.FindAll(x => x.m_opentype == a_openType);
        foreach (MissionTemplate template in temp)
        {
            if (CheckIfCanGetGift(template))
            {
                return true;
            }
        }
        return false;
    }
    }

    /// <summary>
    /// Counts the ids whose packet exists and is past NEW. Example: ids [5,6,7] with 5 NEW, 6 CLEAR
    /// and 7 missing give 1. GetMission matches on m_template, so these are template ids.
    /// </summary>
    public int TestGetMission(List<int> m_missionIds)
    {
        int temp = 0;
        foreach (int id in m_missionIds)
        {
            MissionPacket mission = GetMission(id);

            if (mission == null)
            {
                continue;
            }
            if (mission.m_missionState == MissionState.NEW)
            {
                continue;
            }
            temp++;
        }
        return temp;
    }

    /// <summary>
    /// True when the stored sync day is today. Otherwise it posts a date request and returns false,
    /// and synctime only changes when SyncMissionDateResponse arrives.
    /// </summary>
    public bool SyncDate()
    {
        if (CompareDate(TempDataManager.Ins.Now, m_data.synctime) == false)
        {
            SyncMissionDateRequest info = new SyncMissionDateRequest();
            UnityWebRequest.Instance.Post<SyncMissionDateRequest>(info, false);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only year, month and day are compared, so the time of day and DateTime.Kind play no part.
    /// </summary>
    public bool CompareDate(DateTime t1, DateTime t2)
    {
        if (t1.Year != t2.Year || t1.Month != t2.Month || t1.Day != t2.Day)
        {
            return false;
        }
        return true;
    }

    public void SyncMissionDateResponse(string jsonString)
    {
        SyncMissionDateResponse info = JsonConverter.ToObject<SyncMissionDateResponse>(jsonString);
        // The server's date parts become a midnight DateTime, which is all CompareDate needs.
        DateTime date = new DateTime(info.year, info.month, info.day);
        m_data.synctime = date;
        Save();

        if (onQuerySyncDate != null)
            EventDelegate.Execute(onQuerySyncDate);
    }

    public List<EventDelegate> onQuerySyncDate = new List<EventDelegate>();

    public void SyncMissionDateRequest()
    {
        SyncMissionDateRequest info = new SyncMissionDateRequest();
        UnityWebRequest.Instance.Post<SyncMissionDateRequest>(info, false);
    }

    public void QuerySingleMissionResponse(string jsonText)
    {
        if (jsonText.Length > 0)
        {
            QuerySingleMissionResponse info = JsonConverter.ToObject<QuerySingleMissionResponse>(jsonText);
            if (info != null)
            {
                m_data.SVN = info.SVN;
                // Removes any packet with the same m_id before adding, so the incoming mission
                // replaces the old one or is added fresh.
                m_data.m_missions.RemoveAll(content => content.m_id == info.m_mission.m_id);
                m_data.m_missions.Add(info.m_mission);
                m_bQueryMissionDirty = true;
            }
        }
    }

    public void MissionCheckSumResponse(string jsonText)
    {
        if (jsonText.Length > 0)
        {
            QueryMissionCheckSumResponse response = JsonConverter.ToObject<QueryMissionCheckSumResponse>(jsonText);

            // Rebuilds the local data in the same shape as a full response so that its JSON can be
            // hashed against the server's checksum.
            QueryMissionAllResponse check = new QueryMissionAllResponse();
            check.SVN = m_data.SVN;
            check.list = m_data.m_missions;
            string jsonData = JsonConverter.ToJson<QueryMissionAllResponse>(check);
            // Adds a space after every ':' and ','. Example: {"SVN":3,"list":[]} becomes {"SVN":
            // 3, "list": []} before the MD5 is taken.
            jsonData = jsonData.Replace(":", ": ");
            jsonData = jsonData.Replace(",", ", ");

            // A mismatch triggers a full fetch, whose response then sets IsSync. A match marks the
            // data synced without a download.
            if (response.checksum != MD5Utility.CalculateHash(jsonData))
            {
                QueryMissionAllRequest t_request = new QueryMissionAllRequest();
                UnityWebRequest.Instance.Post<QueryMissionAllRequest>(t_request, true);
            }
            else
            {
                IsSync = true;
                m_bQueryMissionDirty = true;
            }
        }
    }

    public void QueryMissionValueResponse(string jsonText)
    {
        if (jsonText.Length > 0)
        {
            QueryMissionValueResponse info = JsonConverter.ToObject<QueryMissionValueResponse>(jsonText);

            m_data.SVN = info.SVN;

            // First, any template with no packet gets a NEW packet at record 0. An existing
            // template whose id differs is only logged and kept as is.
            foreach (MissionPair pair in info.mission)
            {
                MissionPacket packet = m_data.m_missions.Find(x => x.m_template == pair.template);
                if (packet != null)
                {
                    if (packet.m_id != pair.id)
                    {
                        Debug.LogWarning("id and template pair data wrong");
                    }
                    continue;
                }
                else
                {
                    MissionPacket temp = new MissionPacket();
                    temp.m_id = pair.id;
                    temp.m_template = pair.template;
                    temp.m_recordValue = 0;
                    temp.m_missionState = MissionState.NEW;
                    m_data.m_missions.Add(temp);
                }
            }

            if (m_mts == null)
            {
                // The template storage is fetched on first use and then cached.
                m_mts = DataManager.instance.GetStorage<MissionTemplateStorage>();
            }

            List<MissionTemplate> missionTemplates = m_mts.GetAll().FindAll(x => x.m_type == info.type);

            // Progress applies only to NEW packets whose template has the response's mission type.
            List<MissionPacket> mission_list = m_data.m_missions.FindAll(x => missionTemplates.Exists(y => y.ID == x.m_template) && x.m_missionState == MissionState.NEW);

            foreach (MissionPacket packet in mission_list)
            {
                MissionTemplate missionType = m_mts.GetAt(packet.m_template);

                if (!missionType.OpenByTime)
                    continue;
                // A template with no target values is cleared at once.
                if (missionType.values.Count == 0)
                {
                    packet.m_missionState = MissionState.CLEAR;
                    continue;
                }
                // Example: a record of 3 with setValue 4 and a target of 5 becomes record 5 and
                // CLEAR. A record of 0 with setValue 2 becomes 2 and stays NEW.
                if (packet.m_recordValue + info.setValue >= missionType.values[0])
                {
                    packet.m_recordValue = missionType.values[0];
                    packet.m_missionState = MissionState.CLEAR;
                }
                else
                {
                    packet.m_recordValue += info.setValue;
                }
            }

            m_data.m_missions.Sort();

            m_bQueryMissionDirty = true;
        }
    }

    #endregion

    #region Query
    public List<MissionPacket> GetMissionList()
    {
        // Returns the live list, so changes made by callers alter the stored data.
        return m_data.m_missions;
    }

    public MissionPacket GetMission(int a_template)
    {
        // Looks up by template id and returns the first match, or null.
        return m_data.m_missions.Find(content => content.m_template == a_template);
    }
    #endregion

    void OnDestroy()
    {
        // Removes the same handlers Start registered, and CancelInvoke stops the dirty polling.
        WebResponseDispatcher.UnRegister("QuerySingleMissionResponse", QuerySingleMissionResponse);
        WebResponseDispatcher.UnRegister("SyncMissionDateResponse", SyncMissionDateResponse);
        //網路連結 
        WebResponseDispatcher.UnRegister("QueryMissionAllResponse", QueryMissionAllResponse);
        WebResponseDispatcher.UnRegister("QueryMissionCheckSumResponse", MissionCheckSumResponse);

        WebResponseDispatcher.UnRegister("QueryMissionValueResponse", QueryMissionValueResponse);

        CancelInvoke("UpdateDirty");
    }
}
