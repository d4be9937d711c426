/*
 * Drives the mission screen, where each tab index has its own reuse list of mission templates.
 * Start subscribes Load to MissionManager's onQueryMission, checks the sync date, and then fills
 * the lists. Load filters enabled, open templates into tabs, wires the gift-claim handler, updates
 * each tab's tip, sorts and reapplies the current tab. A claim posts a request, and its response
 * shows the remembered gift's description through WarningSystem. CheckTip lights the main-map tip
 * while any open mission is waiting to be claimed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionUIManager : ReuseListBoard<MissionView, MissionTemplate>
{
    public GameObject m_mainMapTip;

    public GameObject m_noMission;

    List<MissionTemplate> m_missions;
    StorageObject<MissionTemplate> m_mts;
    private StorageObject<GiftTemplate> m_gts;
    private GiftTemplate m_giftGet;
    #region UnitySystemFunction
    void Start()
    {
        // Load is subscribed here and removed in OnDestroy, so every dirty tick in MissionManager
        // refreshes this screen.
        EventDelegate.Add(MissionManager.Ins.onQueryMission, Load);
        WebResponseDispatcher.Register("MissionGetGiftResponse", MissionGetGiftResponse);

        MissionManager.Ins.SyncDate();
        Init();
        Views[0].SetActive(true);

        m_mts = DataManager.instance.GetStorage<MissionTemplateStorage>();
        m_gts = DataManager.instance.GetStorage<GiftTemplateStorage>();

        m_missions = m_mts.GetAll();
        CheckTip();
        Load();
    }

    public override void OnDestroy()
    {
        m_mts = null;
        EventDelegate.Remove(MissionManager.Ins.onQueryMission, Load);
        WebResponseDispatcher.UnRegister("MissionGetGiftResponse", MissionGetGiftResponse);
        base.OnDestroy();
    }

    void Update()
    {
    }

    #endregion

    public void OnEnter()
    {
        CheckDate();
        Load();
        m_noMission.SetActive(ReuseViews[m_curTagIndex].Count == 0);
    }

    void Load()
    {
        for (int i = 0; i < TagCount; ++i)
        {
            ReuseViews[i].Apply(m_missions.FindAll(content =>
            {
                if (!content.m_isEnabled)
                {
                    return false;
                }
                if (!content.Open)
                {
                    return false;
                }
                // Tab i shows templates whose open type casts to i. FROM_START templates also
                // appear on tab 2.
                if ((int)content.m_opentype == i)
                {
                    return true;
                }
                if (content.m_opentype == MissionOpenType.FROM_START && i == 2)
                {
                    return true;
                }
                return false;
            }));
            ReuseViews[i].OnEnable();
            // The null check keeps repeated Load calls from attaching the handler more than once.
            if (ReuseViews[i].mGetMissionGift == null)
            {
                ReuseViews[i].mGetMissionGift += MissionGetGift;
            }
            // Tip visibility uses MissionManager.CheckTabTip, which lets the EVENT tab count
            // FROM_START templates too.
            Tips[i].SetActive(MissionManager.Ins.CheckTabTip((MissionOpenType)i, m_missions));
            ReuseViews[i].Sort(0,false);
        }
        CheckTip();
        Tab(m_curTagIndex.ToString());

    }

    public override void CustomTab(int a_index)
    {
        m_noMission.SetActive(ReuseViews[a_index].Count == 0);
    }

    public void CheckDate()
    {
        MissionManager.Ins.SyncDate();
    }

    public void MissionGetGift(MissionTemplate a_mission)
    {
        MissionGetGiftRequest request = new MissionGetGiftRequest();
        // Only the most recent claim's gift template is kept for the response to describe.
        m_giftGet = m_gts.GetAt(a_mission.m_giftID);
        request.ID = a_mission.ID;
        UnityWebRequest.Instance.Post<MissionGetGiftRequest>(request, true);
    }

    public void MissionGetGiftResponse(string jsonString)
    {
        // The response text is not read. The message is built only from m_giftGet.
        WarningSystem.Instance.ShowWarningMessage(m_giftGet.m_desc.m_category,
         m_giftGet.m_desc.m_nameStrTag,
         m_giftGet.m_desc.m_category,
         m_giftGet.m_desc.m_commentStrTag);
    }

    public void CheckTip()
    {
        // Returns on the first CLEAR packet whose template is open. Otherwise the tip is hidden.
        foreach (MissionPacket packet in MissionManager.Ins.m_data.m_missions)
        {
            if (packet.m_missionState == MissionState.CLEAR)
            {
                MissionTemplate template = m_mts.GetAt(packet.m_template);

                if (!template.Open)
                    continue;

                m_mainMapTip.SetActive(true);
                
                return;
            }
        }
        m_mainMapTip.SetActive(false);
    }
}
