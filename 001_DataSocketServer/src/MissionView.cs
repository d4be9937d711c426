/*
 * Lists MissionUnit rows for one tab, placing them in a downward column and sorting them by claim
 * state. OnClick forwards a row's claim to mGetMissionGift, which MissionUIManager attaches during
 * Load.
 */
using UnityEngine;

public class MissionView : ReuseListView<MissionUnit, MissionTemplate>
{

    //獎勵按鈕按下
    public delegate void GetMissionGift(MissionTemplate template);
    public GetMissionGift mGetMissionGift;


    #region UnitySystemFunction

    void Start()
    {


    }

    protected override void CustomApplyListEachUnit(GameObject a_item, int a_index)
    {
        // Rows step downward from the start height. Example: a start of 0 and a height of 120
        // place index 2 at y = -240.
        a_item.transform.localPosition = ((m_columStartHeight - m_columHeight * a_index) * Vector3.up);
    }

    public void OnClick(MissionTemplate template)
    {
        mGetMissionGift(template);
    }
    #endregion

    protected override void CustomInit()
    {
        // The sort is added only once, so repeated init does not stack duplicates.
        if (m_sortMethods.Count == 0)
        {
            m_sortMethods.Add(new ReuseListOneWaySortDecorate<MissionTemplate>(SortByMissionClear));
        }
    }

    /// <summary>
    /// Ranks CLEAR and other states as 0, NEW or missing packets as 1, and GETGIFT as 2, then
    /// returns the rank difference. Example: x CLEAR against y GETGIFT returns -2. Equal ranks
    /// compare y.sort_num - x.sort_num, so a higher sort_num orders earlier.
    /// </summary>
    public int SortByMissionClear(MissionTemplate x, MissionTemplate y)
    {
        int tempx = -1;
        int tempy = -1;
        MissionPacket packetX = MissionManager.Ins.GetMission(x.ID);
        MissionPacket packetY = MissionManager.Ins.GetMission(y.ID);
        if (packetX == null || packetX.m_missionState == MissionState.NEW)
        {
            tempx = 1;
        }
        else
        {
            if (packetX.m_missionState == MissionState.GETGIFT)
            {
                tempx = 2;
            }
            else
            {
                tempx = 0;
            }
        }
        if (packetY == null || packetY.m_missionState == MissionState.NEW)
        {
            tempy = 1;
        }
        else
        {
            if (packetY.m_missionState == MissionState.GETGIFT)
            {
                tempy = 2;
            }
            else
            {
                tempy = 0;
            }
        }

        if (tempx != tempy)
        {
            return tempx - tempy;
        }
            return y.sort_num - x.sort_num;
    }
}
