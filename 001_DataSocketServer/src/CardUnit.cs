/*
 * Renders one card row in a reusable list. CustomApply fills the name, level, stars, icons and
 * numbers from a CardPacket, and CustomApplyState shows or hides markers from the row's flag
 * array. Clicks, holds and sell-toggle changes go back to the owning CardView by card Id. A click
 * is dropped when the row's current markers forbid it, so state must be applied before clicks mean
 * anything.
 */
using UnityEngine;

public class CardUnit : ReuseListUnit<CardView, CardPacket> {
    public int Id;
    public BindAtlasLoader m_icon;
    public BindAtlasLoader m_attribute;
    public BindAtlasLoader m_race;
    public BindAtlasLoader m_ctype;
    public SetLabelString m_name;
    public SpriteNumberEx m_level;
    public SpriteNumberEx m_maxlevel;
    public GameObject[] stars;
    public UIToggle m_sellToggle;
    public GameObject m_inUseObj;
    public GameObject m_overCostObj;
    public GameObject m_inTeamObj;
    public GameObject m_trainOver;
    public GameObject m_btnObj;
    public UISprite m_btnSprite;
    public SetLabelString m_btnLabel;
    public SpriteNumberEx m_cost;
    public SpriteNumberEx m_generation;
    public SpriteNumberEx m_plus;
    [SerializeField]
    public string[] m_btnName;
    public DesNameColor[] m_btnNameDes;
    private bool bCanSellSelf = true;
    private bool m_bInMulti = false;

    void Start()
    {
        Init();
    }

    protected override void CustomApply(int a_index, CardPacket a_packet, CardView a_control)
    {
        CustomApply(a_index, a_packet);
    }


    protected override void CustomApply(int a_index, CardPacket a_packet)
    {
        // Id is stored because the row is reused for other packets, and the button handlers report
        // the card by this Id.
        Id = a_packet.id;

        PlayerTemplate info = a_packet.GetPlayerTemplate();

        m_name.SetUp(info.m_name);

        m_level.Number = Formula.CardLevelByExp(a_packet.exp, info.m_InBorn);
        
        // max level is depended on rank
        m_maxlevel.Number = (a_packet.rank + 1) * 10;

        m_bInMulti = false;

        // Star i is shown when i <= rank, so rank 0 lights one star and rank 2 lights three.
        for (int i = 0; i < stars.Length; ++i)
        {
            stars[i].SetActive(i <= a_packet.rank);
        }

        m_icon.LoadedBindAtlas(UICommon.generateCharAtlasByID(info.m_iconImage), info.m_iconImage.ToString());
        m_attribute.LoadedBindAtlas(UICommon.GetIconDes((FaithDef)a_packet.attribute));
        m_race.LoadedBindAtlas(UICommon.GetIconDes(info.m_race));
        m_ctype.LoadedBindAtlas(UICommon.GetIconDes(info.m_charType));
        // The marker shows when the level computed from exp equals the number of entries in the
        // level-exp table.
        m_trainOver.SetActive(Formula.CardLevelByExp(a_packet.exp, info.m_InBorn) == DataManager.Config.CardLevelExp.Count);
        
        m_cost.Number = info.m_cost;
        m_generation.Number = a_packet.generation;

        m_plus.Number = a_packet.plus;
        m_plus.gameObject.SetActive(a_packet.plus > 0);
    }

    protected override void CustomApplyState(TPacketState a_state)
    {
        // Flag 0 means multi-select, 1 in use, 2 over cost and 3 in team, flags 4 and 5 pick a
        // button look, and 6 shows the cost. The sell toggle appears only in multi-select for
        // cards that are not in use.
        m_sellToggle.gameObject.SetActive(a_state.bCustomState[0] && bCanSellSelf && !a_state.bCustomState[1]);
        m_bInMulti = a_state.bCustomState[0];
        m_inUseObj.SetActive(a_state.bCustomState[1]);
        m_overCostObj.SetActive(a_state.bCustomState[2] && !a_state.bCustomState[1]);
        m_inTeamObj.SetActive(a_state.bCustomState[3]);
        m_btnObj.SetActive(a_state.bCustomState[4] || a_state.bCustomState[5]);
        // When flags 4 and 5 are both set, the second block runs last, so its sprite and label
        // win.
        if(a_state.bCustomState[4])
        {
            m_btnSprite.spriteName = m_btnName[0];
            m_btnLabel.SetUp(m_btnNameDes[0]);
        }
        if(a_state.bCustomState[5])
        {
            m_btnSprite.spriteName = m_btnName[1];
            m_btnLabel.SetUp(m_btnNameDes[1]);
        }
        m_cost.gameObject.SetActive(a_state.bCustomState[6]);
        // Cost turns red with the over-cost flag even when the over-cost marker is hidden because
        // the card is in use.
        m_cost.Color = a_state.bCustomState[2] ? Color.red : Color.white;

        m_sellToggle.value = a_state.bToggle;
    }

    public void OnBtnClick()
    {
        // This reads the markers set by CustomApplyState, so a click is ignored in multi-select
        // and on over-cost or in-use cards.
        if (!m_bInMulti && !m_overCostObj.activeSelf && !m_inUseObj.activeSelf)
            m_control.OnBtnClick(Id);
    }
    public void OnBtnHold()
    {
        m_control.OnBtnHold(Id);
    }
    public void OnSellToggle(bool a_bToggle)
    {
        m_control.OnMulti(Id,a_bToggle);
    }

}
