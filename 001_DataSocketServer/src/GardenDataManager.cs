/*
 * Keeps the garden list and garden info in a locally saved GardenData. Awake loads the file and
 * Start registers four handlers; HandleVerSync requests info and the full list on a version
 * change, or otherwise a checksum once. Full and single replies rewrite m_gardens, sort it, save
 * and run onQueryGarden, while the info reply overwrites m_info and runs onQueryGardenInfo. The
 * checksum reply hashes only the local list, so a difference in garden info alone does not trigger
 * a reload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GardenDataManager : ProtectDataManager<GardenData>
{
    [HideInInspector]
    public List<EventDelegate> onQueryGarden = new List<EventDelegate>();
    [HideInInspector]
    public List<EventDelegate> onQueryGardenInfo = new List<EventDelegate>();

    /// <summary>
    /// Set when the checksum request goes out, so later calls with an equal version only mark the
    /// data synced.
    /// </summary>
    private bool bCheckSum = false;

    private static GardenDataManager m_instance = null;

    #region GetInfo
    public static GardenDataManager Ins
	{
		get
		{
			return m_instance;
		}
	}

	void Awake()
	{
		if (m_instance == null)
		{
			m_instance = this;

            dataFileName = "GardenData.dat";
            base.m_data = new GardenData();
            Load();
		}
	}
    #endregion

    #region Interface
    void Start () {
        WebResponseDispatcher.Register("QueryGardenResponse", GetGardenResponse);
        WebResponseDispatcher.Register("QueryGardenAllResponse", GetGardenAllResponse);
        WebResponseDispatcher.Register("QueryGardenInfoResponse", GetGardenInfoResponse);
        WebResponseDispatcher.Register("QueryGardenCheckSumResponse", GetGardenCheckSumResponse);
	}

	void OnDestroy()
	{
        WebResponseDispatcher.UnRegister("QueryGardenResponse", GetGardenResponse);
        WebResponseDispatcher.UnRegister("QueryGardenAllResponse", GetGardenAllResponse);
        WebResponseDispatcher.UnRegister("QueryGardenInfoResponse", GetGardenInfoResponse);
        WebResponseDispatcher.UnRegister("QueryGardenCheckSumResponse", GetGardenCheckSumResponse);
	}

    /// <summary>
    /// Copies SVN, the list reference and the info struct; the struct's List fields stay shared
    /// with the given data.
    /// </summary>
    public override void AssignData(GardenData data)
    {
        base.m_data.SVN = data.SVN;
        base.m_data.m_gardens = data.m_gardens;
        base.m_data.m_info = data.m_info;
    }

    public List<GardenPacket> GetGardens ()
	{
        return m_data.m_gardens;
	}

	/// <summary>
	/// Returns a copy of the struct whose List fields still point at the stored lists, so changing
	/// their items changes saved data, while reassigning a field of the copy does not.
	/// </summary>
	public GardenInfo GetGardenInfo()
	{
        return base.m_data.m_info;
	}

    #endregion

    #region Request

    public void HandleVerSync(int a_ver)
	{
		// A version change posts two separate requests, and each reply sets IsSync on its own.
		if (m_data.SVN != a_ver)
		{
			QueryGardenInfoRequest requestInfo = new QueryGardenInfoRequest();
            UnityWebRequest.Instance.Post<QueryGardenInfoRequest>(requestInfo , true );

            QueryGardenAllRequest requestAll = new QueryGardenAllRequest();
            UnityWebRequest.Instance.Post<QueryGardenAllRequest>(requestAll, true);
		}
        else if (!bCheckSum)
        {
            // Check sum.
            QueryGardenCheckSumRequest request = new QueryGardenCheckSumRequest();
            UnityWebRequest.Instance.Post<QueryGardenCheckSumRequest>(request, true);
            bCheckSum = true;
        }
        else if (!IsSync)
		{
			IsSync = true;

            if (onQueryGarden != null)
            {
                EventDelegate.Execute(this.onQueryGarden);
            }
		}
	}

    #endregion

    #region Response

    public void GetGardenAllResponse(string jsonText)
    {
        // Marked synced before parsing, so listeners run even for an empty reply or one without a
        // list; such a reply leaves the old data and SVN untouched.
        IsSync = true;

        if (jsonText.Length > 0)
        {
            QueryGardenAllResponse response = JsonConverter.ToObject<QueryGardenAllResponse>(jsonText);

            if (response.list != null)
            {
                m_data.SVN = response.SVN;
                // The reply's list object becomes the live list and is sorted by GardenPacket's
                // default ordering, so saved order does not depend on reply order.
                m_data.m_gardens = response.list;
                m_data.m_gardens.Sort();
                Save();
            }
        }

        if (onQueryGarden != null)
        {
            EventDelegate.Execute(this.onQueryGarden);
        }
    }

    public void GetGardenResponse(string jsonText)
    {
        IsSync = true;

        if (jsonText.Length > 0)
        {
            QueryGardenResponse response = JsonConverter.ToObject<QueryGardenResponse>(jsonText);

            m_data.SVN = response.SVN;

            // A non-negative remove_garden names a template to drop; otherwise the reply's garden
            // replaces any entry with the same template. Sorting afterwards gives the same order a
            // full reply would leave.
            if (response.remove_garden >= 0)
            {
                m_data.m_gardens.RemoveAll(delegate(GardenPacket content)
                {
                    return content.template == response.remove_garden;
                });
            }
            else
            {
                m_data.m_gardens.RemoveAll(delegate(GardenPacket content)
                {
                    return content.template == response.garden.template;
                });

                m_data.m_gardens.Add(response.garden);
            }

            m_data.m_gardens.Sort();
            Save();

            if (onQueryGarden != null)
            {
                EventDelegate.Execute(this.onQueryGarden);
            }
        }
    }
    public void GetGardenCheckSumResponse(string jsonText)
    {
        if (jsonText.Length > 0)
        {

            QueryGardenCheckSumResponse response = JsonConverter.ToObject<QueryGardenCheckSumResponse>(jsonText);

            QueryGardenAllResponse tgResponse = new QueryGardenAllResponse();
            tgResponse.SVN = m_data.SVN;
            // The live list is hashed as it stands, without a copy or a new sort; every update
            // path above sorts it before saving.
            tgResponse.list = m_data.m_gardens;

            string TargetJson = JsonConverter.ToJson<QueryGardenAllResponse>(tgResponse);
            // Only a colon right after a closing quote gets a space, so "SVN":3 becomes "SVN": 3
            // while other colons stay as they are; every comma gets a trailing space.
            TargetJson = TargetJson.Replace("\":", "\": ");
            TargetJson = TargetJson.Replace(",", ", ");

            if (response.checksum != MD5Utility.CalculateHash(TargetJson))
            {
                QueryGardenInfoRequest requestInfo = new QueryGardenInfoRequest();
                UnityWebRequest.Instance.Post<QueryGardenInfoRequest>(requestInfo, true);

                QueryGardenAllRequest requestAll = new QueryGardenAllRequest();
                UnityWebRequest.Instance.Post<QueryGardenAllRequest>(requestAll, true);
            }
            else
            {
                IsSync = true;
                if (onQueryGarden != null)
                {
                    EventDelegate.Execute(this.onQueryGarden);
                }
            }

        }
    }
    public void GetGardenInfoResponse(string jsonText)
    {
        IsSync = true;

        if (jsonText.Length > 0)
        {

            QueryGardenInfoResponse response = JsonConverter.ToObject<QueryGardenInfoResponse>(jsonText);
            
            m_data.SVN = response.SVN;
            m_data.m_info.Level = response.Level;
            // The reply's lists are taken over by reference, replacing the stored list objects.
            m_data.m_info.subLevel = response.subLevel;
            m_data.m_info.subExp = response.subExp;
            m_data.m_info.useCount = response.useCount;
            m_data.m_info.feedback_flag = response.feedback_flag;
            m_data.m_info.garden_refresh = response.garden_refresh;

            DateTime time;
            // TryParse sets time to DateTime.MinValue when a string does not parse, so a missing
            // or malformed date is stored as MinValue without throwing. Slots 0, 1 and 2 hold
            // garden, orchard and archeology feedback and need the list to have three entries
            // already, as GardenInfo's constructor provides.
            DateTime.TryParse(response.gardenFeedback, out time);
            m_data.m_info.feedbackDate[0] = time;
            DateTime.TryParse(response.orchardFeedback, out time);
            m_data.m_info.feedbackDate[1] = time;
            DateTime.TryParse(response.archeologyFeedback, out time);
            m_data.m_info.feedbackDate[2] = time;

            Save();
        }

        // Runs onQueryGardenInfo rather than onQueryGarden, and does so even for an empty reply.
        if (onQueryGardenInfo != null)
        {
            EventDelegate.Execute(this.onQueryGardenInfo);
        }
    }
#endregion
}
