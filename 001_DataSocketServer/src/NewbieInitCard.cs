/*
 * Lets the player browse a fixed list of starting cards from DataManager.Config, confirm one, and
 * send the chosen index to the server. Show activates the panel, displays the current card and
 * links the panel to the card info scroll view for dragging. Left and right buttons step through
 * the list, and the up and down buttons toggle the vertical drag position. OnClickSelect asks for
 * confirmation using the card's name and icon. OnClickSure sends the index, and a successful
 * NewbieCardResponse sets a newbie progress bit.
 */
using UnityEngine;

public class NewbieInitCard : MonoBehaviour
{
    public CardInfoManager m_cardInfo;

    /// <summary>
    /// Index into InitCardIds and InitCardAttributes. It starts at 0 and keeps its value between
    /// Show calls.
    /// </summary>
    private int m_curSelect;

    public UIWarningMsg m_checkMsg;

    public EventDelegate m_closeAniCallback;

    public GameObject m_targetObj;

    public UIButton m_lefBtn;

    public UIButton m_rightBtn;

    public UIButton m_upBtn;

    public UIButton m_downBtn;

    void Start()
    {
        WebResponseDispatcher.Register("NewbieCardResponse", new ResponseCallback(HandleInitCard));
    }

    void OnDestroy()
    {
        WebResponseDispatcher.UnRegister("NewbieCardResponse", new ResponseCallback(HandleInitCard));
    }

    public void Show()
    {
        m_targetObj.SetActive(true);
        ApplyCard();

        // 卡片資訊同步
        m_cardInfo.Open(CardInfoType.AllInfo);
        m_cardInfo.m_selfAniCallback.Execute();

        // Adds the drag component only once. It scrolls the UIScrollView on the first card info
        // panel.
        if (m_targetObj.GetComponent<UIDragScrollView>() == null)
        {
            UIDragScrollView view = m_targetObj.AddComponent<UIDragScrollView>();
            view.scrollView = m_cardInfo.m_panels[0].GetComponent<UIScrollView>();
        }
    }

    public void OnClickLeft()
    {
        // The field is decremented in place and then clamped to 0..count-1. At 0 it becomes -1 and
        // clamps back to 0.
        m_curSelect = Mathf.Clamp(m_curSelect -= 1, 0, DataManager.Config.InitCardIds.Count - 1);
        ApplyCard();
    }

    public void OnClickRight()
    {
        m_curSelect = Mathf.Clamp(m_curSelect += 1, 0, DataManager.Config.InitCardIds.Count - 1);
        ApplyCard();
    }

    public void OnClickDragUp()
    {
        m_cardInfo.SetVerticalDrag(0.0f);
        ToggleDragBtn(false);
    }

    public void OnClickDragDown()
    {
        m_cardInfo.SetVerticalDrag(1.0f);
        ToggleDragBtn(true);
    }

    private void ToggleDragBtn(bool up)
    {
        m_upBtn.isEnabled = up;
        m_downBtn.isEnabled = !up;
    }

    /// <summary>
    /// Both config lists are read with the same index, so they must be the same length. Left is
    /// disabled at the first card and right at the last.
    /// </summary>
    private void ApplyCard()
    {
        m_cardInfo.ApplyAllInfoFromGallery(DataManager.Config.InitCardIds[m_curSelect], DataManager.Config.InitCardAttributes[m_curSelect]);
        m_lefBtn.isEnabled = (m_curSelect > 0);
        m_rightBtn.isEnabled = (m_curSelect < DataManager.Config.InitCardIds.Count - 1);
        ToggleDragBtn(false);
    }

    /// <summary>
    /// The confirm dialog's content is a format string, and the card's name fills its {0}.
    /// </summary>
    public void OnClickSelect()
    {
        int id = DataManager.Config.InitCardIds[m_curSelect];
        PlayerTemplate pt = DataManager.instance.GetStorage<PlayerTemplateStorage>().GetAt(id);
        WarningSystem.Instance.ShowWarningMessageYesNo(m_checkMsg.title.Name, 
            string.Format(m_checkMsg.content.Name, pt.m_name.Name), 
            TextCategory.SystemMsg, null, 
            new MessageResponse(OnClickSure), null);
        WarningSystem.Instance.ShowWarningPicture(UICommon.generateCharAtlasByID(pt.m_iconImage), pt.m_iconImage.ToString());
    }

    public void OnClickSure()
    {
        m_closeAniCallback.Execute();
        m_targetObj.SetActive(false);

        // Send Code
        NewbieCardRequest request = new NewbieCardRequest();
        // The server receives the list index, not the card id.
        request.select = m_curSelect;
        UnityWebRequest.Instance.Post(request);
    }

    public void HandleInitCard(string jsonText)
    {
        NewbieCardResponse response = JsonConverter.ToObject<NewbieCardResponse>(jsonText);
        if (response.success)
        {
            // The config value is treated as 1-based, so a NewbieKeyState of 3 sets bit 2, and the
            // change is saved.
            NewbieDataManager.Ins.SetNewbieMask(
                DataManager.Config.NewbieKeyStateType,
                DataManager.Config.NewbieKeyState - 1,
                true);
        }
    }
}
