/*
 * Shows one mission row. CustomApply is called with a template and reads its packet from
 * MissionManager to set the title, comment, clear icon, claim button, progress text and bar,
 * countdown visibility and reward slots. UpdateTime runs every second while the row is enabled and
 * refreshes the countdown for the last applied template. Days are shown when more than a day is
 * left, and a clock otherwise. onClick hands that same template to m_control.OnClick, which on
 * MissionView raises the gift-claim delegate.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class MissionUnit : ReuseListUnit<MissionView, MissionTemplate>
{
    //左上角的標籤
    public UISprite m_clearsprite;
    //任務名字
    public SetLabelString m_topic;
    //任務敘述
    public SetLabelString m_comment;
    //剩餘時間
    public SpriteTime m_remainTime;
    //剩餘天數
    public SpriteNumberEx m_remainDays;
    public GameObject m_remainTimeObject;
    public GameObject m_remainDaysObject;

    //金幣(只有金幣作調整 現實幾以下)
    public List<SpriteNumberEx> m_rewardCoin;

    //獎勵
    public List<BindAtlasLoader> m_rewardItem;
    //個別獎勵個數
    public List<SpriteNumberEx> m_rewardItemCount;

    //點不到 只是用來給可不可以點判斷的
    public UIButton m_button;
    public GameObject m_canFinish;
    public GameObject m_notFinish;

    //進度
    public UILabel m_missionTarget;

    public UISlider m_resultBar;

    /// <summary>
    /// Progress value of the last applied template, used by SetMissionTarget.
    /// </summary>
    private int recordValue;
    #region UnitySystemFunction

    void Start()
    {
        Init();
    }

    void OnEnable()
    {
        // The check keeps re-enabling from scheduling a second repeating call.
        if (!IsInvoking("UpdateTime"))
        {
            InvokeRepeating("UpdateTime", 0.5f, 1f);
        }
    }

    void OnDisable()
    {
        CancelInvoke("UpdateTime");
    }

    public List<GameObject> m_weaponPiece;
    public List<GameObject> m_rolePiece;

    /// <summary>
    /// Set by CustomApply and read by UpdateTime and onClick.
    /// </summary>
    MissionTemplate template = null;
    int passTime;
    void UpdateTime()
    {
        // Nothing is refreshed while the countdown is hidden or for NORMAL missions, which have no
        // deadline.
        if (m_remainTimeObject.gameObject.activeSelf == false || template.m_opentype == MissionOpenType.NORMAL)
        {
            return;
        }

        switch (template.m_opentype)
        {
            case MissionOpenType.EVERYDAY:
                {
                    // Counts down to the next midnight. Example: at 22:30 this gives 5400 seconds.
                    m_remainTime.TotalSecond = (int)(DateTime.Today.AddDays(1) - TempDataManager.Ins.Now).TotalSeconds;
                    m_remainDaysObject.SetActive(false);
                    m_remainTime.gameObject.SetActive(true);
                }
                break;
            case MissionOpenType.EVENT:
                {
                    passTime = (int)(template.EndDate - TempDataManager.Ins.Now).TotalSeconds;
                    // Example: 200000 seconds left shows 2 days by integer division. Exactly 86400
                    // seconds or less switches to the clock.
                    if (passTime > 86400)
                    {
                        m_remainDays.Number = passTime / 86400;
                        m_remainDaysObject.SetActive(true);
                        m_remainTime.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_remainDaysObject.SetActive(false);
                        m_remainTime.gameObject.SetActive(true);
                        m_remainTime.TotalSecond = passTime;
                    }
                }
                break;
            case MissionOpenType.FROM_START:
                {
                    // The deadline is the registration date plus the template's start_day days.
                    passTime = (int)(UserProfileManager.Ins.RegisterDate.AddDays(template.start_day) -TempDataManager.Ins.Now).TotalSeconds;
                    if (passTime > 86400)
                    {
                        m_remainDays.Number = passTime / 86400;
                        m_remainDaysObject.SetActive(true);
                        m_remainTime.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_remainDaysObject.SetActive(false);
                        m_remainTime.gameObject.SetActive(true);
                        m_remainTime.TotalSecond = passTime;
                    }
                }
                break; 
        }
    }

    protected override void CustomApply(int a_index, MissionTemplate a_mission, MissionView a_control)
    {
        // The control argument is ignored. Both overloads share one implementation.
        CustomApply(a_index, a_mission);
    }

    protected override void CustomApply(int a_index, MissionTemplate a_mission)
    {
        bool clear = MissionManager.Ins.CheckIfClear(a_mission);
        bool gift = MissionManager.Ins.CheckIfCanGetGift(a_mission);

        MissionPacket packet = MissionManager.Ins.GetMission(a_mission.ID);

        // Without a packet, PLAYERLEVEL progress starts at 1 and every other type at 0.
        if (packet == null)
        {
            if (a_mission.m_type == MissionType.PLAYERLEVEL)
            {
                recordValue = 1;
            }
            else
            {
                recordValue = 0;
            }
        }
        else
        {
            recordValue = packet.m_recordValue;
        }

        template = a_mission;

        m_topic.SetUp((DesName)a_mission.m_topic);

        m_comment.SetUp((DesName)a_mission.m_comment);

        ClearLabel(clear);

        GiftButton(gift);

        SetMissionTarget(a_mission);

        // The countdown shows only for missions that are neither claimed nor claimable and are not
        // NORMAL.
        m_remainTimeObject.gameObject.SetActive(!clear && !gift && !(template.m_opentype == MissionOpenType.NORMAL));

        ApplyReward(DataManager.instance.GetStorage<GiftTemplateStorage>().GetAt(template.m_giftID));
    }

    //更新獎勵
    private void ApplyReward(GiftTemplate a_template)
    {
        // Coin slots are zeroed first so that amounts from a previously applied template do not
        // carry over.
        m_rewardCoin.ForEach(content =>
        {
            if (content != null)
            {
                content.Number = 0;
            }
        });

        if (a_template.m_coins.Count > 0)
        {
            foreach (GiftCoinDef coin in a_template.m_coins)
            {
                // Slots are indexed by coin type. A type beyond the list or a null slot is
                // skipped.
                if (m_rewardCoin.Count > (int)coin.m_type && m_rewardCoin[(int)coin.m_type] != null)
                {
                    m_rewardCoin[(int)coin.m_type].Number = coin.m_value;
                }
            }
        }

        m_rewardCoin.ForEach(content =>
        {
            if (content != null)
            {
                // A coin slot's parent is shown only when its amount is above zero.
                content.transform.parent.gameObject.SetActive(content.Number > 0);
            }
        });

        m_rewardItemCount.ForEach(content =>
        {
            content.Number = 0;
        });

        if (a_template.m_bind_items.Count > 0)
        {
            // The loop stops at the shortest of the three lists. Slots past that keep 0 and are
            // hidden by the pass below.
            for (int i = 0; i < a_template.m_bind_items.Count && i < a_template.m_itemCount.Count && i < m_rewardItem.Count; ++i)
            {
                m_rewardItem[i].LoadedBindAtlas(a_template.m_bind_items[i].Get().Desc);
                m_rewardItemCount[i].Number = a_template.m_itemCount[i];

                m_weaponPiece[i].SetActive(a_template.m_bind_items[i].Get().m_itemType == ItemType.WEAPON_PIECE);
                m_rolePiece[i].SetActive(a_template.m_bind_items[i].Get().m_itemType == ItemType.ROLE_PIECE);
            }
        }

        m_rewardItemCount.ForEach(content =>
        {
            content.transform.parent.gameObject.SetActive(content.Number > 0);
        });
    }

    private void SetMissionTarget(MissionTemplate a_mission)
    {
        switch (a_mission.m_type)
        {
            #region

            case MissionType.COSTMONEY:
            case MissionType.PLAYERLEVEL:
            case MissionType.GAINMONEY:
            case MissionType.GALLERY:
            case MissionType.MAINGARDENLEVEL:
            case MissionType.SUBGARDENLEVEL:
            case MissionType.ATTACK:
            case MissionType.HEAL:
            case MissionType.CLEARSTAGE_TIME:
            case MissionType.STRONG:
            case MissionType.ENCHANT:
            case MissionType.TRAINTIME:
            case MissionType.CARDRANKUP:
            case MissionType.CLEAR_MAIN_STAGE_TIME:
            case MissionType.CLEAR_EVENT_STAGE_TIME:
            case MissionType.CLEAR_SPECIAL_STAGE_TIME:
                {
                    // The text caps the first number at the target, but the bar does not. Example:
                    // a record of 7 against a target of 5 shows "5/5" and gives a bar value of
                    // 1.4.
                    if(a_mission.values[0] < recordValue)
                    {
                    m_missionTarget.text = a_mission.values[0].ToString() + "/" + a_mission.values[0];
                    }
                    else
                    {
                        m_missionTarget.text = (recordValue.ToString() + "/" + a_mission.values[0]);
                    }
                    m_resultBar.value =(float) recordValue / (float)a_mission.values[0];
                }
                break;
            #endregion

            #region

            case MissionType.MISSIONCLEAR:
                {
                    // For MISSIONCLEAR, values holds template ids. Example: 2 of 3 past NEW shows
                    // "2/3" with a bar of about 0.667.
                    int missionComplete = MissionManager.Ins.TestGetMission(a_mission.values);
                    m_missionTarget.text = missionComplete.ToString() + "/" + a_mission.values.Count;
                    m_resultBar.value = ((float)missionComplete / (float)a_mission.values.Count);
                }
                break;
                #endregion

            default:
                {
                    // Other types are all-or-nothing, 0/1 while new and 1/1 after that.
                    if (MissionManager.Ins.CheckIfNew(a_mission))
                    {
                        m_missionTarget.text = "0/1";
                        m_resultBar.value = 0f;
                    }
                    else
                    {
                        m_missionTarget.text = "1/1";
                        m_resultBar.value = 1f;
                    }
                }
                break;
        }
    }

    private void ClearLabel(bool clear)
    {
        //左上角的標籤
        if (clear)
        {
            m_clearsprite.spriteName = "Icon_Clean";
        }
        else
        {
            m_clearsprite.spriteName = "Icon_New";
        }
    }

    private void GiftButton(bool gift)
    {
        if (gift)
        {
            m_button.isEnabled = true;
            m_canFinish.SetActive(true);
            m_notFinish.SetActive(false);
        }
        else
        {
            m_button.isEnabled = false;
            m_canFinish.SetActive(false);
            m_notFinish.SetActive(true);
        }
    }

    /// <summary>
    /// Passes the template last applied by CustomApply.
    /// </summary>
    public void onClick()
    {
        m_control.OnClick(template);
    }
    #endregion
}
