/*
 * Controls the room list and switches between it and the combine panel. Room units are refreshed
 * from TempDataManager's room packets on Start and whenever the room query or profile sync events
 * fire. It sends the take-room and expand-slot requests, confirming the coin-spending ones with a
 * yes/no warning. When a TakeRoomResponse arrives, it reports the card received.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomManager : MonoBehaviour
{
    public GameObject m_roomObj;
    public GameObject m_combineObj;
    public CombineManager m_combineMgr;
    public List<RoomUnit> m_units;

    public DesName[] btnLabelName;

    public UIWarningMsg m_buySlotMsg;
    public UIWarningMsg m_finishCostMsg;
    public UIWarningMsg m_getCardMsg;

    /// <summary>
    /// Room index kept between OnClickFinish and the confirmation callback that sends the request.
    /// </summary>
    int m_curIndex;

    void Start()
    {
        EventDelegate.Add(TempDataManager.Ins.onQueryRoom, OnQueryRoom);
        EventDelegate.Add(UserProfileManager.Ins.onSyncParam, OnQueryRoom);
        WebResponseDispatcher.Register("TakeRoomResponse", OnTakeRoom);
        OnQueryRoom();
    }

    void OnDestroy()
    {
        EventDelegate.Remove(TempDataManager.Ins.onQueryRoom, OnQueryRoom);
        EventDelegate.Remove(UserProfileManager.Ins.onSyncParam, OnQueryRoom);
        WebResponseDispatcher.UnRegister("TakeRoomResponse", OnTakeRoom);
        m_roomObj = null;
        m_combineObj = null;
        m_combineMgr = null;

        m_units.Clear();
    }

    public void OnEnterPanel()
    {
        OnCombineReturn();
    }

    /// <summary>
    /// Every unit is first reset to the empty state for its index. Each packet is then applied to
    /// the unit at the packet's id, so rooms missing from the list show as empty.
    /// </summary>
    public void OnQueryRoom()
    {
        for (int m = 0; m < m_units.Count; ++m)
        {
            m_units[m].Apply(m);
        }
        for (int m = 0; m < TempDataManager.Ins.m_rooms.Count; ++m)
        {
            m_units[TempDataManager.Ins.m_rooms[m].id].Apply(TempDataManager.Ins.m_rooms[m].id, TempDataManager.Ins.m_rooms[m]);
        }
    }

    /// <summary>
    /// If the combine is still running, finishing costs coin and is confirmed first. Otherwise the
    /// request goes out at once with bUse false.
    /// </summary>
    public void OnClickFinish(int a_index, bool a_bUseCoin)
    {
        m_curIndex = a_index;
        if (a_bUseCoin)
        {
            // The lambda calls SendTakeRoom with its default argument, true.
            WarningSystem.Instance.ShowWarningMessageYesNo(m_finishCostMsg, () => { SendTakeRoom(); }, null);
        }
        else
        {
            SendTakeRoom(false);
        }
    }

    void SendTakeRoom(bool a_bUseCoin = true)
    {
        TakeRoomRequest request = new TakeRoomRequest();
        request.ID = m_curIndex;
        request.bUse = a_bUseCoin;
        UnityWebRequest.Instance.Post<TakeRoomRequest>(request, true);
    }

    public void OnClickCombineStart(int a_index)
    {
        m_combineObj.SetActive(true);
        m_roomObj.SetActive(false);
        m_combineMgr.ShowCombine(a_index);
    }

    /// <summary>
    /// Opens the combine panel in review mode with the packet whose id matches a_index.
    /// </summary>
    public void OnClickCombineReview(int a_index)
    {
        m_combineObj.SetActive(true);
        m_roomObj.SetActive(false);
        m_combineMgr.ShowCombine(TempDataManager.Ins.m_rooms.Find((content)=>
            {
                return content.id == a_index;
            }));
    }

    public void OnClickExpand()
    {
        WarningSystem.Instance.ShowWarningMessageYesNo(m_buySlotMsg, SendExtend, null);
    }

    void SendExtend()
    {
        ExpandRoomSizeRequest request = new ExpandRoomSizeRequest();
        UnityWebRequest.Instance.Post<ExpandRoomSizeRequest>(request, true);
    }

    public void OnCombineReturn()
    {
        m_roomObj.SetActive(true);
        m_combineObj.SetActive(false);
    }

    /// <summary>
    /// On success this shows the obtained card's name, using sub_content for a mutation and content
    /// otherwise. A failed response shows nothing.
    /// </summary>
    public void OnTakeRoom(string jsonString)
    {
        TakeRoomResponse obj = JsonConverter.ToObject<TakeRoomResponse>(jsonString);
        if (obj.success)
        {
            var playerTemplate = DataManager.instance.GetStorage<PlayerTemplateStorage>().GetAt(obj.template);
            WarningSystem.Instance.ShowWarningMessage(m_getCardMsg.title.Name,
                obj.bMutation ?
                string.Format(m_getCardMsg.sub_content.Name, playerTemplate.m_name.Name) :
                string.Format(m_getCardMsg.content.Name, playerTemplate.m_name.Name));
        }
    }
}
