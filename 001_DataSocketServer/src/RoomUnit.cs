/*
 * Displays one room slot in the list and forwards its button to RoomManager. A slot is either
 * active, showing a running combine with two card icons and a countdown, or empty. An empty slot
 * can start a combine if its index is within the player's room size; otherwise it offers buying
 * the slot. A repeating one-second invoke refreshes the countdown and button label while the unit
 * is enabled.
 */
using UnityEngine;


public class RoomUnit : MonoBehaviour {
    public RoomManager m_roomMgr;
    public SpriteTime m_leftTime;
    public BindAtlasLoader m_left;
    public BindAtlasLoader m_right;
    public UIButton m_btn;
    public SetLabelString m_btnName;
    public SpriteNumberEx m_cost;
    public GameObject m_on;
    public GameObject m_off;
    /// <summary>
    /// True after Apply with a packet, false after the empty Apply.
    /// </summary>
    bool m_bActive;
    int m_index;

    System.DateTime expire = System.DateTime.MinValue;

	void Start () {
	}

    void OnDestroy()
    {
        m_roomMgr = null;
        m_leftTime = null;
        m_left = null;
        m_right = null;
        m_btn = null;
        m_btnName = null;
        m_cost = null;
        m_on = null;
        m_off = null;
    }

    void OnEnable()
    {
        // The IsInvoking check keeps a second repeating call from being added.
        if (!IsInvoking("UpdateTime"))
            InvokeRepeating("UpdateTime", 1, 1);
    }

    void OnDisable()
    {
        CancelInvoke("UpdateTime");
    }

    void UpdateTime()
    {
        if (m_bActive)
        {
            // The countdown is clamped at 0; the label is btnLabelName[3] while time remains and
            // btnLabelName[2] after expiry.
            m_leftTime.TotalSecond = TempDataManager.Ins.Now >= expire ? 0 : (int)(expire - TempDataManager.Ins.Now).TotalSeconds;
            m_btnName.SetUp(m_leftTime.m_totalSecond > 0 ? m_roomMgr.btnLabelName[3] : m_roomMgr.btnLabelName[2]);
        }
    }

    public void Apply(int a_index, RoomPacket a_packet)
    {
        m_bActive = true;
        m_index = a_index;
        m_off.SetActive(false);
        m_on.SetActive(true);

        m_btn.isEnabled = true;
        var card = CardManager.Ins.GetCard(a_packet.left);
        var template = card.GetPlayerTemplate();
        m_left.LoadedBindAtlas(UICommon.generateCharAtlasByID(template.m_iconImage), template.m_iconImage.ToString());
        card = CardManager.Ins.GetCard(a_packet.right);
        template = card.GetPlayerTemplate();
        m_right.LoadedBindAtlas(UICommon.generateCharAtlasByID(template.m_iconImage), template.m_iconImage.ToString());
        // If the date fails to parse, expire becomes DateTime.MinValue, which reads as already
        // expired.
        System.DateTime.TryParse(a_packet.expireDate, out expire);
        m_btn.isEnabled = true;
    }

    /// <summary>
    /// For an empty slot, indices below RoomSize can start a combine. The rest show their expansion
    /// cost from config, and only the first locked slot (index == RoomSize) has an enabled button,
    /// so slots are bought in order.
    /// </summary>
    public void Apply(int a_index)
    {
        m_bActive = false;
        m_index = a_index;
        m_on.SetActive(false);
        m_left.LoadedBindAtlas(UICommon.GetNullIconDes());
        m_right.LoadedBindAtlas(UICommon.GetNullIconDes());
        if (m_index < UserProfileManager.Ins.RoomSize)
        {
            m_btnName.SetUp(m_roomMgr.btnLabelName[1]);
            m_btn.isEnabled = true;
            m_off.SetActive(false);
        }
        else
        {
            m_btnName.SetUp(m_roomMgr.btnLabelName[0]);
            m_cost.Number = DataManager.Config.RoomExpandCost[m_index].m_value;

            m_btn.isEnabled = m_index == UserProfileManager.Ins.RoomSize;
            m_off.SetActive(true);
        }

    }

    public void OnClickBtn()
    {
        if (m_bActive)
        {
            // The flag is true while the combine is still running, which makes RoomManager confirm
            // a coin cost.
            m_roomMgr.OnClickFinish(m_index, TempDataManager.Ins.Now < expire);
        }
        else
        {
            if (m_index < UserProfileManager.Ins.RoomSize)
            {
                m_roomMgr.OnClickCombineStart(m_index);
            }
            else
            {
                m_roomMgr.OnClickExpand();
            }
        }
    }

    public void OnClickInfo()
    {
        // Only an active slot opens the review.
        if (m_bActive)
            m_roomMgr.OnClickCombineReview(m_index);
    }
}
