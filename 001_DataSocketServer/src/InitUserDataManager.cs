/*
 * Brings the saved lists in step with the server after login and then opens the next stage.
 * WaitSync starts the queries and posts a version request; Update then polls every frame, posting
 * again every two seconds until each checked manager reports IsSync, and at that point turns on
 * IntervalCamera, which loads its stage. Each version reply is handed out by position to the
 * managers' HandleVerSync methods, so the repeated posts also move their own step-by-step sync
 * along. InitializeData is separate and only resets the managers' data.
 */
using System;
using UnityEngine;

/// <summary>
/// After login: asks the server for its data versions until every saved list is in step, then
/// opens the stage IntervalCamera was given. Also wipes the local data for a new account.
/// </summary>
public class InitUserDataManager : MonoBehaviour
{
    /// <summary>
    /// Seconds between version requests while waiting; each repeat feeds every manager's
    /// HandleVerSync again.
    /// </summary>
    const float SYNC_INTERVAL = 2f;

    bool m_waiting = false;
    float m_lastSync;

    static InitUserDataManager m_instance = null;
    public static InitUserDataManager Ins
    {
        get { return m_instance; }
    }

    void Awake()
    {
        // Only the first instance becomes Ins; a later one stays alive but cannot be reached
        // through it.
        if (m_instance == null)
            m_instance = this;
    }

    void Start()
    {
        WebResponseDispatcher.Register("SyncVerResponse", SyncVerResponse);
        WebResponseDispatcher.Register("SyncVerSingleResponse", SyncVerSingleResponse);
    }

    void OnDestroy()
    {
        WebResponseDispatcher.UnRegister("SyncVerResponse", SyncVerResponse);
        WebResponseDispatcher.UnRegister("SyncVerSingleResponse", SyncVerSingleResponse);
    }

    /// <summary>
    /// Drops every saved list and the profile, for an account other than the stored one.
    /// </summary>
    public void InitializeData()
    {
        UserProfileManager.Ins.ResetData();
        CardManager.Ins.ResetData();
        WeaponManager.Ins.ResetData();
        EnchantStoneManager.Ins.ResetData();
        GardenDataManager.Ins.ResetData();
        MissionManager.Ins.ResetData();
        ClanDataManager.Ins.ResetData();
        ItemManager.Ins.ResetData();
        GiftManager.Ins.ResetData();
        TeamManager.Ins.ResetData();
        GateDataManager.Ins.ResetData();
        NewbieDataManager.Ins.ResetData();
    }

    public void WaitSync()
    {
        // Set first so Update starts polling; the queries below are only sent here, and their
        // replies arrive later.
        m_waiting = true;
        TempDataManager.Ins.QueryAll();
        NewbieDataManager.Ins.Query();
        PlayGroundDataManager.Ins.Query();
        ClanDataManager.Ins.QueryCheckSum();
        PostSync();
    }

    void PostSync()
    {
        m_lastSync = Time.time;
        UnityWebRequest.Instance.Post(new SyncVerRequest(), true);
    }

    bool AllSync()
    {
        // Waiting ends only when every manager listed here reports IsSync.
        return CardManager.Ins.IsSync && WeaponManager.Ins.IsSync && EnchantStoneManager.Ins.IsSync
            && GardenDataManager.Ins.IsSync && MissionManager.Ins.IsSync && FriendDataManager.Ins.IsSync
            && ItemManager.Ins.IsSync && GiftManager.Ins.IsSync && TeamManager.Ins.IsSync
            && GateDataManager.Ins.IsSync && NewbieDataManager.Ins.IsSync;
    }

    void Update()
    {
        if (!m_waiting)
            return;
        if (AllSync())
        {
            m_waiting = false;
            // Ends the wait before loading, so later frames do nothing more.
            IntervalCamera.Instance.SetEnable(true, true);
        }
        else if (Time.time - m_lastSync > SYNC_INTERVAL)
        {
            PostSync();
        }
    }

    /// <summary>
    /// The version handlers in the order of SyncVerResponse's fields; SyncVerSingleResponse.select
    /// is an index into it.
    /// </summary>
    Action<int>[] Handlers()
    {
        // The order must match the vers array in SyncVerResponse: index 0 takes ParamVer, index 6
        // sends FavVer to CardManager.HandleVerSync2. Rebuilt on each call, so it reads each
        // manager's current Ins.
        return new Action<int>[]
        {
            UserProfileManager.Ins.HandleVerSync, CardManager.Ins.HandleVerSync, FriendDataManager.Ins.HandleVerSync,
            GiftManager.Ins.HandleVerSync, ItemManager.Ins.HandleVerSync, TeamManager.Ins.HandleVerSync,
            CardManager.Ins.HandleVerSync2, WeaponManager.Ins.HandleVerSync, GateDataManager.Ins.HandleVerSync,
            EnchantStoneManager.Ins.HandleVerSync, GardenDataManager.Ins.HandleVerSync, MissionManager.Ins.HandleVerSync,
        };
    }

    void SyncVerResponse(string a_json)
    {
        SyncVerResponse r = JsonConverter.ToObject<SyncVerResponse>(a_json);
        // Twelve versions for twelve handlers; a field added in one array but not the other hands
        // versions to the wrong manager or runs past the end.
        int[] vers = { r.ParamVer, r.CardVer, r.FriendVer, r.MailVer, r.ItemVer, r.PartyVer, r.FavVer,
            r.WeaponVer, r.GateVer, r.EnchantVer, r.GardenVer, r.MissionVer };
        Action<int>[] handlers = Handlers();
        for (int i = 0; i < handlers.Length; ++i)
            handlers[i](vers[i]);
    }

    void SyncVerSingleResponse(string a_json)
    {
        SyncVerSingleResponse r = JsonConverter.ToObject<SyncVerSingleResponse>(a_json);
        // Example: select 1 passes ver to CardManager.HandleVerSync; a select outside 0 to 11
        // throws IndexOutOfRangeException.
        Handlers()[r.select](r.ver);
    }
}
