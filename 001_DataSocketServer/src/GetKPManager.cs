/*
 * Shows a claim button for timed reward slots: each configured daily time opens a window of
 * KP_delay_seconds in which that slot's reward can be claimed once. OnQuerySign works out the
 * current slot from the claimed bitmask and the clock, and sets the label, button and countdown to
 * match. While a window is open, a tick every second counts down and re-checks when it ends.
 * Otherwise a global timer wakes OnQuerySign at the next slot's start. A claim posts a request,
 * and GetKpResult shows the success message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GetKPManager : MonoBehaviour
{
    public SpriteTime m_timer;
    public DesName[] m_infoName;
    public SetLabelString m_info;
    public UIButton m_takeBtn;
    public UIWarningMsg m_successMsg;

    /// <summary>
    /// True only while an unclaimed slot's window is open; it gates both the countdown and
    /// OnClickGet.
    /// </summary>
    bool m_bActive = false;
    /// <summary>
    /// Bit i set means slot i of KP_Time has already been claimed.
    /// </summary>
    int m_kp;

    DateTime m_curKpTime;
    int m_index = -1;
    void Start()
    {
        WebResponseDispatcher.Register("GetKPResponse", GetKpResult);
        EventDelegate.Add(TempDataManager.Ins.onQuerySign, OnQuerySign);
        // Evaluates once right away, so the UI is correct before any event or tick arrives.
        OnQuerySign();
        InvokeRepeating("UpdateTime", 1f, 1f);

    }
    void OnDestroy()
    {
        WebResponseDispatcher.UnRegister("GetKPResponse", GetKpResult);
        EventDelegate.Remove(TempDataManager.Ins.onQuerySign, OnQuerySign);
        CancelInvoke("UpdateTime");
        if (GlobalTimer.Ins != null)
        {
            GlobalTimer.Ins.Remove(OnQuerySign);
        }
    }

    public void UpdateTime()
    {
        if (m_bActive)
        {
            m_timer.TotalSecond = (int)(m_curKpTime - TempDataManager.Ins.Now).TotalSeconds;
            if (m_timer.m_totalSecond <= 0)
            {
                // When the window closes, re-evaluating turns the button off and schedules the
                // next slot.
                OnQuerySign();
            }
        }
    }

    void OnQuerySign()
    {
        m_kp = TempDataManager.Ins.m_sign.kp;
        DateTime quest;
        int i = 0;
        m_index = -1;
        foreach (string value in DataManager.Config.KP_Time)
        {
            DateTime.TryParse(value, out quest);
            if (TempDataManager.Ins.Now >= quest)
            {
                if ((TempDataManager.Ins.Now - quest).TotalSeconds <= DataManager.Config.KP_delay_seconds)
                {
                    // With m_kp = 1, slot 0 is claimed and slot 1 is still open.
                    if ((m_kp & (1 << i)) == 0)
                    {
                        m_index = i;
                        // For a slot at 12:00 with a delay of 1800, the countdown ends at 12:30.
                        m_curKpTime = quest.AddSeconds(DataManager.Config.KP_delay_seconds);
                        m_info.SetUp(m_infoName[0]);

                        m_bActive = true;
                        m_takeBtn.gameObject.SetActive(true);
                    }
                    else
                    {                       
                        m_bActive = false;
                        m_info.SetUp(m_infoName[1]);
                        m_timer.TotalSecond = 0;
                        m_takeBtn.gameObject.SetActive(false);
                    }
                    // Stops at the first slot whose window is open, so later slots cannot
                    // overwrite its state.
                    break;
                }
            }
            // Resets for each slot outside its window; if no slot matches, the loop ends showing
            // m_infoName[3].
            m_index = -1;
            m_info.SetUp(m_infoName[3]);
            m_bActive = false;
            m_takeBtn.gameObject.SetActive(false);
            i += 1;
        }
        if (!m_bActive)
        {
            RegisterGlobalTimer();
        }
    }
    public void OnClickGet()
    {
        if (m_bActive && m_index >= 0)
        {
            GetKPRequest request = new GetKPRequest();
            request.index = m_index;
            UnityWebRequest.Instance.Post(request, true);
        }
    }

    public void GetKpResult(string jsonText)
    {
        if (jsonText.Length > 0)
        {
            GetKPResponse response = JsonConverter.ToObject<GetKPResponse>(jsonText);
            if (response.success)
            {
                WarningSystem.Instance.ShowWarningMessage(m_successMsg, null);
                WarningSystem.Instance.ShowWarningPicture(UICommon.GetIconDes(CoinDef.KP));
            }
        }
    }
    void RegisterGlobalTimer()
    {
        DateTime quest;
        // Tomorrow at this time is the upper bound on the next wake-up.
        DateTime min = TempDataManager.Ins.Now + TimeSpan.FromDays(1);
        foreach (string value in DataManager.Config.KP_Time)
        {
            DateTime.TryParse(value, out quest);
            if (TempDataManager.Ins.Now < quest)
            {
                if (min > quest)
                {
                    min = quest;
                }
            }
            else
            {
                // A slot already past today counts from tomorrow: at 13:00 with slots 12:00 and
                // 18:00, the wake-up is 18:00 today.
                quest += TimeSpan.FromDays(1);
                if (min > quest)
                {
                    min = quest;
                }
            }
        }
        if (GlobalTimer.Ins != null)
        {
            GlobalTimer.Ins.Add(min, OnQuerySign);
        }
    }

}
