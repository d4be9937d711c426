/*
 * Displays one garden slot. Apply(GardenTemplate) fills the item, reward and lock display; then
 * either Apply(GardenPacket) shows a planted crop with its team and countdown, or
 * ApplyDefaultPacket shows the empty slot. While enabled, UpdateTime recomputes the countdown
 * every second for planted rows. The button raises mGainEvent or mCropEvent with the template ID
 * for GardenManager to handle.
 */
using UnityEngine;
using System;

public class GardenUnit : MonoBehaviour
{
    public int m_templateid; // 记录的模板ID
    /// <summary>
    /// True after a packet is applied and false after ApplyDefaultPacket; it decides the countdown,
    /// the sort order and the button action.
    /// </summary>
    public bool m_bActive;
    public delegate void CropEvent(int a_templateid);
    public delegate void GainEvent(int a_templateid);
    private GardenType m_type;

    // 按钮内容
    public string[] btnLabelName;
    /// <summary>
    /// btnLabelName and these labels share one index scheme: 0 to 2 per garden type for planting, 3
    /// when a crop is ready, 4 while it is still growing, and 5 when the type has no capacity left.
    /// </summary>
    public DesNameColor[] btnLabelNameDes;
    public DesNameColor[] needLabelName;

    [Space(15)]
    public BindAtlasLoader m_icon;
    public SetLabelString m_desc;
    public SetLabelString m_itemName;
    public SetLabelString m_needName;
    public SpriteNumberEx m_exp;
    public SpriteNumberEx m_itemCount;
    public SpriteNumberEx m_memberNeed;
    public SpriteTime m_leftTime;
    public SpriteNumberEx m_unLock;
    public GameObject m_lockObj;
    public BindAtlasLoader[] m_member;
    public GameObject m_memberObj;
    public GameObject m_oriBG;

    public UIButton m_btn;
    public SetLabelString m_btnLabel;
    public GameObject[] m_timeLabelObj;

    public CropEvent mCropEvent;
    public GainEvent mGainEvent;

    /// <summary>
    /// Growing time in minutes, copied from the template.
    /// </summary>
    private int m_gropMinute;
    /// <summary>
    /// Planting time parsed from the packet; it stays MinValue until a packet is applied or if
    /// parsing fails.
    /// </summary>
    private DateTime start = DateTime.MinValue;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// The IsInvoking check keeps repeated enables from scheduling UpdateTime twice; the first tick
    /// comes one second after enabling.
    /// </summary>
    private void OnEnable()
    {
        if (!this.IsInvoking("UpdateTime"))
            this.InvokeRepeating("UpdateTime", 1.0f, 1.0f);
    }

    private void OnDisable()
    {
        this.CancelInvoke("UpdateTime");
    }

    /// <summary>
    /// With 30 growing minutes and 10 min 15 s elapsed, the countdown shows 1800 - 615 = 1185; once
    /// more than 30 minutes have elapsed it shows 0 and the ready sprite.
    /// </summary>
    void UpdateTime()
    {
        if (m_bActive)
        {
            m_leftTime.TotalSecond = (TempDataManager.Ins.Now - start).TotalMinutes > m_gropMinute ? 0 :
                m_gropMinute * 60 - (int)(TempDataManager.Ins.Now - start).TotalSeconds;
            m_btn.normalSprite = m_leftTime.m_totalSecond > 0 ? btnLabelName[4] : btnLabelName[3];
            m_btnLabel.SetUp(m_leftTime.m_totalSecond > 0 ? btnLabelNameDes[4] : btnLabelNameDes[3]);
        }
    }

    void OnDestroy()
    {
        this.mCropEvent = null;
        this.mGainEvent = null;
    }

    /// <summary>
    /// Sets the type, growing time and lock state that the two state methods read, so it must run
    /// first. The lock shows when the template's m_level exceeds its type's current sublevel, and
    /// only the first m_member member icons stay visible.
    /// </summary>
    public void Apply(GardenTemplate a_template)
    {
        m_templateid = a_template.ID;
        m_gropMinute = a_template.m_useMinute;
        ItemTemplate temp = a_template.m_bindtemplate.Get();
        if (null != temp)
        {
            m_icon.LoadedBindAtlas(temp.Desc);
            m_itemName.SetUp(temp.Desc);
            m_desc.SetUp(temp.Desc.m_category, temp.Desc.m_commentStrTag);    // 设置物品描述
        }
        GardenInfo info = GardenDataManager.Ins.GetGardenInfo();
        m_exp.Number = a_template.m_exp;
        m_itemCount.Number = a_template.m_itemCount;
        m_memberNeed.Number = a_template.m_member;
        m_type = a_template.m_type;
        m_unLock.Number = a_template.m_level;
        m_lockObj.SetActive(a_template.m_level > info.subLevel[(int)m_type]);
        m_needName.SetUp(needLabelName[(int)m_type]);
        for (int i = 0; i < m_member.Length; ++i)
        {
            m_member[i].gameObject.SetActive(i < a_template.m_member);
        }
    }
    

    public void ApplyAgain()
    {
        GardenTemplate temp = DataManager.instance.GetStorage<GardenTemplateStorage>().GetAt(m_templateid);
        if (null != temp)
        {
            Apply(temp);
        }
    }

    public void Apply(GardenPacket a_packet)
    {
        DateTime.TryParse(a_packet.startDate, out start);
        m_leftTime.TotalSecond = (TempDataManager.Ins.Now - start).TotalMinutes > m_gropMinute ? 0 :
                    m_gropMinute * 60 - (int)(TempDataManager.Ins.Now - start).TotalSeconds;
        m_btn.normalSprite = m_leftTime.m_totalSecond > 0 ? btnLabelName[4] : btnLabelName[3];
        m_btnLabel.SetUp(m_leftTime.m_totalSecond > 0 ? btnLabelNameDes[4] : btnLabelNameDes[3]);
        m_btn.isEnabled = true;
        m_memberObj.SetActive(true);
        m_oriBG.SetActive(false);
        m_bActive = true;
        m_timeLabelObj[0].SetActive(true);
        m_timeLabelObj[1].SetActive(false);
        // Fills at most m_memberNeed icons, and fewer if the packet lists fewer cards.
        for (int i = 0; i < m_memberNeed.Number && i < a_packet.member.Count; ++i)
        {
            CardPacket card = CardManager.Ins.GetCard(a_packet.member[i]);
            PlayerTemplate p = card.GetPlayerTemplate();
            m_member[i].LoadedBindAtlas(UICommon.generateCharAtlasByID(p.m_iconImage),p.m_iconImage.ToString());
        }
    }

    public void ApplyDefaultPacket()
    {
        m_memberObj.SetActive(false);
        m_oriBG.SetActive(true);
        m_leftTime.TotalSecond = m_gropMinute * 60;
        m_bActive = false;
        m_timeLabelObj[0].SetActive(false);
        m_timeLabelObj[1].SetActive(true);
        GardenInfo info = GardenDataManager.Ins.GetGardenInfo();
        // Clamped with Mathf.Min, so a Level at or past MAX_GARDEN_LEVEL reads row
        // MAX_GARDEN_LEVEL. The plant button is enabled only with spare capacity and an unlocked
        // template.
        int level = Mathf.Min(Define.MAX_GARDEN_LEVEL,info.Level);
        if (info.useCount[(int)m_type] < DataManager.Config.GardenCapacity[level][(int)m_type])
        {
            m_btn.normalSprite = btnLabelName[(int)m_type];
            m_btn.isEnabled = !m_lockObj.activeSelf;
            m_btnLabel.SetUp(btnLabelNameDes[(int)m_type]);
        }
        else
        {
            m_btn.normalSprite = btnLabelName[5];
            m_btnLabel.SetUp(btnLabelNameDes[5]);
            m_btn.isEnabled = false;
        }
    }

    /// <summary>
    /// Planted rows raise the gain event and empty rows the crop event; both expect GardenManager
    /// to have subscribed.
    /// </summary>
    public void OnBtnClick()
    {
        if(m_bActive) // 领取
        {
            mGainEvent(m_templateid);
        }
        else // 种植
        {
            mCropEvent(m_templateid);
        }
    }
}
