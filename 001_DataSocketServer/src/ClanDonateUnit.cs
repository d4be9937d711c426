/*
 * Shows one donation mission. Apply fills in the cost and the clan money and points the mission
 * gives, and picks a game-coin or shop-coin icon and text from the first needed item. It enables
 * the button by the same use-count limit the donate manager checks. Pressing the button passes the
 * mission to the view set through View, which must be assigned before DoDonateCheck.
 */
using UnityEngine;

public class ClanDonateUnit : MonoBehaviour
{
    ClanMissionTemplate m_thisTemplate;
    ClanDonateView m_view;

    public SpriteDescriber m_coinName;
    public SpriteDescriber m_shopName;
    public BindAtlasLoader m_icon;
    public SetLabelString m_donateComment;
    public UIButton m_donateButton;
    public GameObject m_donateTextEnable;
    public GameObject m_donateTextDisable;
    public SpriteNumberEx m_donateMoney;
    public SpriteNumberEx m_clanMoney;
    public SpriteNumberEx m_clanPoiint;



    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public ClanDonateView View
    {
        set
        {
            m_view = value;
        }
    }

    public void Apply(ClanMissionTemplate m_donateMission)
    {
        m_thisTemplate = m_donateMission;
        m_donateMoney.Number = m_donateMission.m_needItem[0].count;
        m_clanMoney.Number = m_donateMission.m_clanMoney;
        m_clanPoiint.Number = m_donateMission.m_clanPoint;
        if(m_donateMission.m_needItem[0].itemType == ClanMissionItemType.COIN)
        {
            m_icon.LoadedBindAtlas(m_coinName);
            m_donateComment.SetUp(TextCategory.MainUI, "CLAN_DONATEGAMECOIN");
        }
        else if(m_donateMission.m_needItem[0].itemType == ClanMissionItemType.SHOP)
        {
            m_icon.LoadedBindAtlas(m_shopName);
            m_donateComment.SetUp(TextCategory.MainUI, "CLAN_DONATESHOPCOIN");
        }
        ButtonCheck();
    }

    private void ButtonCheck()
    {
        // Donating is disabled once use-count slot 2 reaches ClanMaxDonateTime.
        if(ClanDataManager.Ins.m_data.useCount[2] >= DataManager.Config.ClanMaxDonateTime)
            SetButton(false);
        else
            SetButton(true);
    }

    private void SetButton(bool flag)
    {
        m_donateButton.isEnabled = flag;
        // The enabled and disabled texts are always shown opposite each other.
        m_donateTextDisable.SetActive(!flag);
        m_donateTextEnable.SetActive(flag);
    }

    public void DoDonateCheck()
    {
        m_view.DoDonateCheck(m_thisTemplate);
    }

}
