/*
 * Runs the clan donation screen. It shows the player's game and shop coins, marks whether the
 * donation count has reached its limit, and asks for confirmation before sending a donation
 * request. The chosen mission id is held in nowClickID between DoDonateCheck and DoDonate. A
 * successful server response refreshes the view and counters through Apply.
 */
using UnityEngine;

public class ClanDonateManager : MonoBehaviour
{
    public ClanDonateView m_view;

    public GameObject m_haveDonate;
    public GameObject m_notDonate;

    public SpriteNumberEx m_gameCoin;
    public SpriteNumberEx m_shopCoin;

    public UIWarningMsg m_moneyCheckGame;
    public UIWarningMsg m_moneyCheckShop;
    public UIWarningMsg m_moneyNotEnough;

    private int nowClickID;

    void Start()
    {
        // The response handler is registered here and removed in OnDestroy.
        WebResponseDispatcher.Register("ClanDonateResponse", DonateResponse);
        Apply();
    }


    void Update()
    {

    }

    void OnDestroy()
    {
        WebResponseDispatcher.UnRegister("ClanDonateResponse", DonateResponse);
    }

    private void Apply()
    {
        m_view.Apply();
        ButtonCheck();
        m_gameCoin.Number = UserProfileManager.Ins.GetCoin(CoinDef.GAME);
        m_shopCoin.Number = UserProfileManager.Ins.GetCoin(CoinDef.SHOP);
    }

    private void ButtonCheck()
    {
        // Use-count slot 2 is compared with ClanMaxDonateTime; at or above it, the done marker
        // replaces the donate marker.
        m_haveDonate.SetActive((ClanDataManager.Ins.m_data.useCount[2] >= DataManager.Config.ClanMaxDonateTime));
        m_notDonate.SetActive(!m_haveDonate.activeSelf);
    }

    public void DoDonateCheck(ClanMissionTemplate template)
    {
        // Stored before the dialog so the Yes callback, DoDonate, sends this mission.
        nowClickID = template.ID;
        // Only the first needed item decides the coin type. A coin shortage shows a warning
        // instead of the confirmation, and other item types do nothing.
        if(template.m_needItem[0].itemType == ClanMissionItemType.COIN)
        {
            if (!UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, template.m_needItem[0].count))
            {
                WarningSystem.Instance.ShowWarningMessage(m_moneyNotEnough);
                return;
            }

            string checkTitle = string.Format(m_moneyCheckGame.content.Name, template.m_needItem[0].count);
            WarningSystem.Instance.ShowWarningMessageYesNo(m_moneyCheckGame.title.Name, checkTitle, TextCategory.SystemMsg, null, DoDonate, null);
        }
        else if(template.m_needItem[0].itemType == ClanMissionItemType.SHOP)
        {
            if (!UserProfileManager.Ins.IsCoinEnough(CoinDef.SHOP, template.m_needItem[0].count))
            {
                WarningSystem.Instance.ShowWarningMessage(m_moneyNotEnough);
                return;
            }

            string checkTitle = string.Format(m_moneyCheckShop.content.Name, template.m_needItem[0].count);
            WarningSystem.Instance.ShowWarningMessageYesNo(m_moneyCheckShop.title.Name, checkTitle, TextCategory.SystemMsg, null, DoDonate, null);
        }
    }

    public void DoDonate()
    {
        DonateRequest m_request = new DonateRequest();
        m_request.id = nowClickID;
        // The request also carries the newest chat version known to ClanDataManager.
        m_request.chatVer = ClanDataManager.Ins.MaxChatVer;
        UnityWebRequest.Instance.Post<DonateRequest>(m_request, true);

    }

    public void DonateResponse(string jsonString)
    {
        DonateResponse m_respond = JsonConverter.ToObject<DonateResponse>(jsonString);
        // A failed response changes nothing on screen.
        if (m_respond.success)
        {
            Apply();
        }
    }

}
