using UnityEngine;

/// <summary>
/// Opens the battle scene's dialogs for the objects that ask for them.
/// </summary>
public class DialogCaller : MonoBehaviour
{
    static DialogCaller m_instance = null;
    public static DialogCaller Ins { get { return m_instance; } }

    public MonsterInfoDialog mobInfo;
    public QuitGameHint quitHint;
    public InviteFriendDialog inviteFriend;
    public GameObject simpleHint;
    public UILabel simpleHintText;

    void Awake()
    {
        if (m_instance == null)
            m_instance = this;
    }

    void OnDestroy()
    {
        if (m_instance == this)
            m_instance = null;
        mobInfo = null;
        quitHint = null;
        inviteFriend = null;
        simpleHint = null;
        simpleHintText = null;
    }

    public void ShowSimpleHint(string a_text)
    {
        simpleHintText.text = a_text;
        simpleHint.SetActive(true);
    }

    public void HideSimpleHint()
    {
        simpleHint.SetActive(false);
    }

    public void ShowMobInfo(MonsterUI a_mob)
    {
        mobInfo.mob = a_mob;
        mobInfo.Show();
    }

    public void HideMobInfo()
    {
        mobInfo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Backing out of the quit hint calls a_onBack.
    /// </summary>
    public void ShowQuit(NormallCallback a_onBack)
    {
        quitHint.onHide = a_onBack;
        quitHint.Show();
    }

    public void ShowInviteFriend()
    {
        inviteFriend.Show();
    }

    /// <summary>
    /// Shows the server's error code as text, the way network errors are shown.
    /// </summary>
    public void ShowError(string a_code)
    {
        WarningSystem.Instance.ShowWarningMessage(TextCategory.SystemMsg, "ERROR", TextCategory.ErrorCode, a_code);
    }
}
