/*
 * Holds server state for the current session only: a clock offset, rooms, shop stock and counts,
 * sign-in, the draw event and two counters, plus the card bag's sort and filter choices. QueryAll
 * posts each query; each reply arrives through WebResponseDispatcher and replaces its field. Room,
 * shop, sign-in and draw-event replies then run their own listener list. Now gives server time as
 * device clock plus the offset from SyncTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Server data that is not saved: the server clock, rooms, shop counts, sign-in state, the draw
/// event, and the card bag's sort and filter choices.
/// </summary>
public class TempDataManager : MonoBehaviour
{
    /// <summary>
    /// Zero until SyncTime succeeds, so Now equals the device clock until then.
    /// </summary>
    TimeSpan m_timeOffset = TimeSpan.Zero;

    public Dictionary<CardFilterType, List<CardFilterObj>> CardFilterObj = new Dictionary<CardFilterType, List<CardFilterObj>>();
    public int CardSortIndex = 0;
    public bool CardSortReverse = false;

    [HideInInspector] public List<EventDelegate> onQueryRoom = new List<EventDelegate>();
    public List<RoomPacket> m_rooms = new List<RoomPacket>();

    [HideInInspector] public List<EventDelegate> onQueryShopCount = new List<EventDelegate>();
    public List<ShopCountPacket> m_shopcounts = new List<ShopCountPacket>();
    public List<int> m_secretUnit = new List<int>();
    public DateTime m_secret_til;
    public int m_secret_refresh_count = 0;

    [HideInInspector] public List<EventDelegate> onQuerySign = new List<EventDelegate>();
    public QuerySignResponse m_sign = new QuerySignResponse();

    [HideInInspector] public List<EventDelegate> onDrawEvent = new List<EventDelegate>();
    public int m_draw_event_id = 0;

    public int m_sweep_refresh_count = 0;
    public int m_fb_invite_count = 0;

    static TempDataManager m_instance = null;
    public static TempDataManager Ins
    {
        get { return m_instance; }
    }

    void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
            // Starts at the device time; the first shop reply replaces it.
            m_secret_til = DateTime.Now;
        }
    }

    void Start()
    {
        WebResponseDispatcher.Register("QueryRoomReponse", QueryRoomResponse);
        WebResponseDispatcher.Register("ShopCountQueryResponse", ShopCountResponse);
        WebResponseDispatcher.Register("QuerySignResponse", QuerySignResponse);
        WebResponseDispatcher.Register("QueryDrawEventResponse", QueryDrawEventResponse);
        WebResponseDispatcher.Register("QuerySweepResponse", QuerySweepResponse);
        WebResponseDispatcher.Register("QueryFBResponse", QueryFBResponse);
    }

    void OnDestroy()
    {
        WebResponseDispatcher.UnRegister("QueryRoomReponse", QueryRoomResponse);
        WebResponseDispatcher.UnRegister("ShopCountQueryResponse", ShopCountResponse);
        WebResponseDispatcher.UnRegister("QuerySignResponse", QuerySignResponse);
        WebResponseDispatcher.UnRegister("QueryDrawEventResponse", QueryDrawEventResponse);
        WebResponseDispatcher.UnRegister("QuerySweepResponse", QuerySweepResponse);
        WebResponseDispatcher.UnRegister("QueryFBResponse", QueryFBResponse);
        // Clears Ins only when it points to this object, so destroying a duplicate leaves the live
        // instance in place.
        if (m_instance == this)
            m_instance = null;
    }

    /// <summary>
    /// The server's clock: the device clock moved by the offset of the last SyncTime.
    /// </summary>
    public DateTime Now
    {
        get { return DateTime.Now + m_timeOffset; }
    }

    public void SyncTime(string a_time)
    {
        DateTime server;
        if (DateTime.TryParse(a_time, out server))
            m_timeOffset = server - DateTime.Now;
    }

    /// <summary>
    /// Asks for everything kept here, once after login.
    /// </summary>
    public void QueryAll()
    {
        // The second argument false posts without the loading display, matching the flag
        // QueryShopCount passes on.
        UnityWebRequest.Instance.Post(new QueryRoomRequest(), false);
        UnityWebRequest.Instance.Post(new QuerySignRequest(), false);
        UnityWebRequest.Instance.Post(new QueryDrawEventRequest(), false);
        UnityWebRequest.Instance.Post(new QuerySweepRequest(), false);
        UnityWebRequest.Instance.Post(new QueryFBRequest(), false);
        QueryShopCount(false);
    }

    public void QueryShopCount(bool a_bShowLoading)
    {
        UnityWebRequest.Instance.Post(new ShopCountQueryRequest(), a_bShowLoading);
    }

    void QueryRoomResponse(string a_json)
    {
        QueryRoomReponse res = JsonConverter.ToObject<QueryRoomReponse>(a_json);
        // A null list becomes empty so listeners can loop over m_rooms without a null check.
        m_rooms = res.list ?? new List<RoomPacket>();
        EventDelegate.Execute(onQueryRoom);
    }

    void ShopCountResponse(string a_json)
    {
        ShopCountQueryResponse res = JsonConverter.ToObject<ShopCountQueryResponse>(a_json);
        m_shopcounts = res.list ?? new List<ShopCountPacket>();
        m_secretUnit = res.secretunit ?? new List<int>();
        // seconds_passed: seconds left until the secret stock refreshes.
        m_secret_til = Now.AddSeconds(res.seconds_passed);
        m_secret_refresh_count = res.shop_refresh;
        EventDelegate.Execute(onQueryShopCount);
    }

    void QuerySignResponse(string a_json)
    {
        // Replaces the whole stored sign-in object.
        m_sign = JsonConverter.ToObject<QuerySignResponse>(a_json);
        EventDelegate.Execute(onQuerySign);
    }

    void QueryDrawEventResponse(string a_json)
    {
        m_draw_event_id = JsonConverter.ToObject<QueryDrawEventResponse>(a_json).id;
        EventDelegate.Execute(onDrawEvent);
    }

    void QuerySweepResponse(string a_json)
    {
        // No listener list here; callers read the field.
        m_sweep_refresh_count = JsonConverter.ToObject<QuerySweepResponse>(a_json).sweep;
    }

    void QueryFBResponse(string a_json)
    {
        m_fb_invite_count = JsonConverter.ToObject<QueryFBResponse>(a_json).fb;
    }
}
