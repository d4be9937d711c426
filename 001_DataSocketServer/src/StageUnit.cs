/*
 * Renders one entry of the stage list from a BigStageTemplate and forwards clicks, with its ID, to
 * m_control. A BigStage entry shows only its background, name and clear state. A LittleStage entry
 * also shows its cost, difficulty, wave count, position in its parent, sweep button, entry limit
 * and remaining time. While the unit is enabled, a one-second repeating UpdateTime refreshes the
 * countdown from the stored template.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StageUnit : ReuseListUnit<StageView, BigStageTemplate>
{
    /// <summary>
    /// Template ID that the click handlers pass to m_control.
    /// </summary>
    public int Id;
    private StorageObject<LittleStageTemplate> m_lsStore;
    private StorageObject<BigStageTemplate> m_bsStore;

    /// <summary> 當前關卡資料, 存起來是怕會被下一個顯示覆蓋掉造成錯誤能力顯示 </summary>
    [HideInInspector] public BigStageTemplate m_bgtemplate;

    public UISprite m_clear;
    public UISprite m_new;
    public GameObject m_littlestage;
    public GameObject m_bigstage;
    public SpriteNumberEx m_ap;
    public BindAtlasLoader m_image;
    public BindAtlasLoader m_stageBackground;
    public BindAtlasLoader m_diffcult;
    public SetLabelString m_stageName;

    public SpriteNumberEx m_stageNum;
    public SpriteNumberEx m_waveNum;

    // 可領獎勵
    public UIButton m_dropButton;

    //戰鬥按鈕，用來隔著燈泡連動
    public UIButton m_goBattleButton;

    public GameObject m_reward;

    //物品項目
    public GameObject m_APObject;
    public GameObject m_KeyObject;

    //掉落圖片
    public List<BindAtlasLoader> m_dropIcon;
    //碎片小圖
    public List<GameObject> m_pieceSprite;
    //靈魂小圖

    public List<GameObject> m_soulSprite;

    //掃蕩開關
    public GameObject m_sweepBtnObj;
    //剩餘時間
    public SpriteTime m_remainTime;
    public GameObject m_remainTimeObject;
    //可進入次數
    public GameObject m_canGoInTimeObject;
    public UILabel m_canGoInTime;
    //剩餘天數
    public SpriteNumberEx m_remainDays;
    public GameObject m_remainDaysObject;

    public GameObject m_oneBG;
    public GameObject m_twoBG;

    private ItemTemplate itemTemplate;

    private int clearTime;
    private int passTime;

    void Start()
    {
        Init();
        
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// IsInvoking keeps a second repeating timer from stacking. Ticks start after 0.5 seconds and
    /// repeat every second until OnDisable cancels them.
    /// </summary>
    void OnEnable()
    {
        if ( !IsInvoking("UpdateTime") )
        {
            InvokeRepeating("UpdateTime", 0.5f, 1f);    
        }        
    }

    void OnDisable()
    {
        CancelInvoke("UpdateTime");
    }

    /// <summary>
    /// Does nothing unless the remaining-time object is visible. Daily-reset stages count down to
    /// the next local midnight, dated stages to EndDate. More than 86400 seconds switches to whole
    /// days, so 90000 seconds shows 1 day; 86400 or fewer shows the seconds counter.
    /// </summary>
    void UpdateTime()
    {
        if ( m_remainTimeObject.gameObject.activeSelf && m_bgtemplate.open_way.style == StageStyle.EVERYDAYRESET )
        {
            passTime = (int)(DateTime.Today.AddDays(1) - TempDataManager.Ins.Now).TotalSeconds;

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
        else if( m_remainTimeObject.gameObject.activeSelf && m_bgtemplate.open_way.style == StageStyle.BYDATE)
        {
            passTime = (int)(m_bgtemplate.EndDate - TempDataManager.Ins.Now).TotalSeconds;

            if ( passTime > 86400 )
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
    }


    protected override void CustomApply(int a_index, BigStageTemplate a_template, StageView a_control)
    {
        this.CustomApply(a_index, a_template);        
    }

    /// <summary>
    /// m_bgtemplate is stored before ApplyLittleStageData runs because JudgeShowRemainTime and
    /// UpdateTime read it. The new marker is the inverse of clear, and the reward object shows only
    /// for uncleared little stages that are not daily-reset.
    /// </summary>
    protected override void CustomApply(int a_index, BigStageTemplate a_template)
    {
		Id = a_template.ID;
        m_bgtemplate = a_template;
        m_sweepBtnObj.SetActive(false);
        m_stageBackground.LoadedBindAtlas( a_template.m_stageSprite );
        m_stageName.SetUp((DesName)a_template.m_stageName);
		    

        if (a_template.sub_stage == StageType.LittleStage)
        {
            
            m_littlestage.SetActive(true);  
            m_bigstage.SetActive(false);
            ApplyLittleStageData(a_template);
        }
        else
        {
            m_littlestage.SetActive(false);  
            m_bigstage.SetActive(true);
            m_remainTimeObject.gameObject.SetActive(false);
        }

        m_clear.gameObject.SetActive( a_template.Clear() );
        m_new.gameObject.SetActive( !m_clear.gameObject.activeSelf );
        m_reward.SetActive(a_template.open_way.style != StageStyle.EVERYDAYRESET && m_new.gameObject.activeSelf && a_template.sub_stage == StageType.LittleStage);

    }


    /// <summary>
    /// The LittleStageTemplate is looked up by the same ID as the BigStage entry. The little-stage
    /// storage is cached on first use, while the big-stage storage is fetched on every call.
    /// </summary>
    private void ApplyLittleStageData(BigStageTemplate a_template)
    {
        if ( m_lsStore == null )
        {
            m_lsStore = DataManager.instance.GetStorage<LittleStageTemplateStorage>();
        }

        LittleStageTemplate m_lt = m_lsStore.GetAt(a_template.ID);

        m_waveNum.Number = m_lt.wave_group_id.Length;
        m_diffcult.LoadedBindAtlas(m_lt.m_difficult);

        m_bsStore = DataManager.instance.GetStorage<BigStageTemplateStorage>();
        int parenetStageID = a_template.parentStage();
        StagePacket sp = GateDataManager.Ins.GetGate(a_template.ID);
        // A non-zero key cost takes precedence over AP. The cost turns red when the player holds
        // less of that coin than it needs.
        if (m_lt.key != 0)
        {
            m_KeyObject.SetActive(true);
            m_APObject.SetActive(false); 
            m_ap.Number = m_lt.key;
            if (UserProfileManager.Ins.GetCoin(CoinDef.KP) < m_ap.Number)
            {
                m_ap.Color = Color.red;
            }
            else
            {
                m_ap.Color = Color.white;
            }
        }
        else
        {
            m_KeyObject.SetActive(false);
            m_APObject.SetActive(true); 
            m_ap.Number = m_lt.ap;
            if (UserProfileManager.Ins.GetCoin(CoinDef.AP) < m_ap.Number)
            {
                m_ap.Color = Color.red;
            }
            else
            {
                m_ap.Color = Color.white;
            }
        }
        // The stage number is the 1-based position of this ID in its parent's stagelist, so the
        // third entry shows 3. If the ID is not found, the number keeps its previous value.
        if (parenetStageID == -1)   //小關卡無大關卡哪來不執行 
        {
            Debug.LogError("Do not have parent stage");
        }
        else
        {
            BigStageTemplate parentStage = m_bsStore.GetAt(parenetStageID);
            for (int i = 0; i < parentStage.stagelist.Count; i++)
            {
                if (parentStage.stagelist[i] == a_template.ID)
                {
                    m_stageNum.Number = i + 1;
                }
            }
        }
        m_image.LoadedBindAtlas(m_lt.m_describe.m_atlas, m_lt.m_describe.m_sprite);
        // The sweep button appears only for sweepable stages that are already cleared.
        m_sweepBtnObj.SetActive(m_lt.bSweep && a_template.Clear());

        if (JudgeCanGoIn(m_lt))
        {
            m_goBattleButton.isEnabled = true;
        }
        else
        {
            m_goBattleButton.isEnabled = false;
        }

        if (m_lt.m_dropIcon.Count == 0)
        {
            m_dropButton.isEnabled = false;
        }
        else
        {
            m_dropButton.isEnabled = true;
        }

        //剩餘時間
        m_remainTimeObject.gameObject.SetActive(JudgeShowRemainTime());
        m_remainDaysObject.SetActive(false);

        //還可戰鬥幾場
        if (m_lt.m_limitTime <= 0)
        {
            m_canGoInTimeObject.SetActive(false);
        }
        else
        {
            // Remaining entries are the limit minus the clears recorded in the gate packet,
            // counting zero clears when there is no packet. For example, limit 3 with 1 clear
            // shows 2, drawn in red at 0.
            if (sp == null)
            {
                clearTime = 0;
            }
            else
            {
                clearTime = sp.m_time;
            }
            m_canGoInTime.text = (m_lt.m_limitTime - clearTime).ToString();
            m_canGoInTimeObject.SetActive(true);
            if ((m_lt.m_limitTime - clearTime) == 0)
            {
                m_canGoInTime.color = Color.red;
            }
            else
            {
                m_canGoInTime.color = Color.white;
            }
        }

        

        // One background is used when exactly one of the count and the timer is visible, the
        // two-slot background when both are, and none otherwise. The count label moves to x 157 or
        // -20 to match.
        m_oneBG.SetActive(m_canGoInTimeObject.activeSelf ^ m_remainTimeObject.activeSelf);
        m_twoBG.SetActive(m_canGoInTimeObject.activeSelf && m_remainTimeObject.activeSelf);

        if (m_oneBG.activeSelf)
        {
            m_canGoInTimeObject.transform.localPosition = new Vector3(157f, m_canGoInTimeObject.transform.localPosition.y, m_canGoInTimeObject.transform.localPosition.z);
        }
        else if (m_twoBG.activeSelf)
        {
            m_canGoInTimeObject.transform.localPosition = new Vector3(-20f, m_canGoInTimeObject.transform.localPosition.y, m_canGoInTimeObject.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Daily-reset stages always show a timer. Dated stages show one only when fewer than 1000
    /// whole days remain.
    /// </summary>
    private bool JudgeShowRemainTime()
    {
        if ( m_bgtemplate.open_way.style == StageStyle.EVERYDAYRESET)
        {
            return true;
        }
        else if ( m_bgtemplate.open_way.style == StageStyle.BYDATE )
        {
            
            if ( (m_bgtemplate.EndDate - TempDataManager.Ins.Now).Days < 1000 )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// No gate packet means no recorded clears, so entry is allowed. A limit of 0 means unlimited;
    /// otherwise the clear count must be below the limit.
    /// </summary>
    private bool JudgeCanGoIn( LittleStageTemplate m_lt )
    {
        StagePacket m_stage = GateDataManager.Ins.GetGate(m_lt.m_id);

        if (m_stage == null)
        {
            return true;
        }
        else
        {
            return m_lt.m_limitTime == 0 || m_stage.m_time < m_lt.m_limitTime;
        }
    }

    /// <summary>
    /// Each handler forwards this unit's Id to the matching method on m_control.
    /// </summary>
    public void OnClick()
    {
        m_control.OnClick(Id);
    }

    public void OnClickReward()
    {
        m_control.OnClickReward(Id);
    }

    public void OnSweep()
    {
        m_control.OnSweep(Id);
    }
}
