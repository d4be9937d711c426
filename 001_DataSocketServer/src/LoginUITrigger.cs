/*
 * Drives the login screen through its network flow and the Animator pages that follow it.
 * Downloading starts with a version check (TouchServerRequest); on success the asset download
 * runs, and OpenTryLogin plays when data loading finishes. Login goes through ObraRoManager, then
 * an is-new query either opens the nickname page, whose confirmation posts a register request, or
 * goes straight to the login request; registration also ends in login. The login response stores
 * the profile, seeds SecretEncrypt with the locally made key1 and the returned keys, and picks the
 * next stage. Responses arrive through WebResponseDispatcher handlers registered in Start.
 */
using UnityEngine;
using System;

public class LoginUITrigger : MonoBehaviour {
    /// <summary>
    /// Cast to int and written to the Animator's integer parameters UIPage and Download; reordering
    /// the members changes the numbers sent.
    /// </summary>
    public enum UIPage
    {
        DOINGNOTHING = 0,
        REGISTERED = 1,
        NOTREGISTER,
        REGISTERTOLOADING,
        CHECKMSG,
        UNDO,
        GOTODOWNLOAD,
        DOWNLOADINGFINISHED,
        CHANGE,
        CHANGECHECK
    }
    public Animator m_anim;
    public UIInput m_inputNim;
    public UILabel m_nameCheckMsg;
    public UIButton m_nameBtn;

    public UISlider m_downloadingbar;
    public UILabel m_showdownload;
    public UILabel m_userid;
    public UILabel m_version;

    public UIWarningMsg m_verError_msg;
    public UIWarningMsg ResetSureMsg;
    public UIWarningMsg ReDownloadSureMsg;
    public UIWarningMsg RecoverBattleMsg;
    public UIWarningMsg CCBMsg;

    [HideInInspector]
    public string regid = "";

    public AssetBundleDownloadManager m_assetbdm;

    /// <summary>
    /// Unregisters the same four handlers that Start registers, so the dispatcher keeps no
    /// callbacks into a destroyed object.
    /// </summary>
    protected void OnDestroy()
    {
        m_inputNim = null;
        m_anim = null;
        WebResponseDispatcher.UnRegister("RegisterResponse", RegisterResponse);
        WebResponseDispatcher.UnRegister("LoginResponse", LoginResponse);
        WebResponseDispatcher.UnRegister("TouchServerResponse", TouchResponse);
        WebResponseDispatcher.UnRegister("SimpleIsNewResponse", IsNewResponse);
    }

    string m_saveAcc;
    string m_savePwd;
    string m_saveNim;

    int m_inviteCode = 0;
	int temp;

    protected void Start() {
        ShowID();
        ShowVersion();
        if (UserProfileManager.Ins.Account.Length > 0)
        {
            m_inputNim.label.text = UserProfileManager.Ins.Nickname;
        }
        WebResponseDispatcher.Register("RegisterResponse", RegisterResponse);
        WebResponseDispatcher.Register("LoginResponse", LoginResponse);
        WebResponseDispatcher.Register("TouchServerResponse", TouchResponse);
        WebResponseDispatcher.Register("SimpleIsNewResponse", IsNewResponse);
        // The confirm button stays disabled until JudgeNickname sees a name of 1 to 8 characters.
        m_nameBtn.isEnabled = false;
        m_anim = GetComponent<Animator>();
        // Created once here so that TouchResponse adds this same delegate to onLoadFinish.
        eventDownloadFinish = new EventDelegate(OpenTryLogin);
    }

    private void Update()
    {
        // The bar shows data loading progress; once the asset download flag is set it shows the
        // average of both, e.g. data 0.6 and bundle 40 give 0.3 + 0.2 = 0.5, displayed as 50%.
        if (m_downloadingbar != null)
        {
            m_downloadingbar.value = DataManager.instance.GetDonePrc();
            if (m_assetbdm.flag)
            {
                m_downloadingbar.value = (m_downloadingbar.value / 2f) + (m_assetbdm.m_downloadPct / 100f / 2f);
            }
            temp = (int)(m_downloadingbar.value * 100);
            m_showdownload.text = temp.ToString() + '%';
        }
    }

    #region UI Transitions

    public void OpenStartToLoading()
    {
        m_anim.SetInteger("UIPage", (int)UIPage.REGISTERED);
    }

    public void OpenRegister()
    {
        m_anim.SetInteger("UIPage", (int)UIPage.NOTREGISTER);
    }

    public void OpenChange()
    {
        m_anim.SetInteger("UIPage", (int)UIPage.CHANGE);
    }

    public void OpenRegisterToLoading()
    {
        m_anim.SetInteger("UIPage", (int)UIPage.REGISTERTOLOADING);
    }

    public void OpenCheckMessage()
    {
        m_anim.SetInteger("UIPage", (int)UIPage.CHECKMSG);
    }
    
    public void OpenChangeCheckMessage()
    {
        m_anim.SetInteger("UIPage", (int)UIPage.CHANGECHECK);
    }

    public void CloseCheckMessage()
    {
        m_anim.SetInteger("UIPage", (int)UIPage.UNDO);
    }

    #endregion


    public void OpenDownloading()
    {
        m_anim.SetInteger("Download", (int)UIPage.GOTODOWNLOAD);
        DoDownload();
    }

    public void OpenTryLogin()
    {
        m_anim.SetInteger("Download", (int)UIPage.DOWNLOADINGFINISHED);
        BGMManager.Ins.ForcePlay(DataManager.Config.BGMLogin);
    }

    #region ShowInfomation

    public void ShowID()
    {
        // Zero means no invite code yet and leaves the label empty; otherwise the code is
        // left-padded with zeros to nine characters, e.g. 12345 becomes 000012345.
        if (UserProfileManager.Ins.InviteCode != 0)
        {
            string inviteCode = UserProfileManager.Ins.InviteCode.ToString();
            while (inviteCode.Length != 9)
            {
                inviteCode = "0" + inviteCode;
            }
            m_userid.text = inviteCode;
        }
        else
        {
            m_userid.text = string.Empty;
        }
    }

    public void ShowVersion()
    {
        m_version.text = UserProfileManager.Ins.Version;
    }

    #endregion

    #region Nickname

    public void Nickname()
    {
        // Wraps the typed name in colour markup inside a confirmation text, then shows the check
        // page.
        m_nameCheckMsg.text = "確定使用 [FFFF33]" + m_inputNim.label.text + "[FFFFFF]\n\n當作您的暱稱嗎?";
        OpenCheckMessage();
    }

    public void RandomName()
    {
        // Joins one random entry from each of two name tables; integer Random.Range excludes its
        // upper bound, so the index stays below Count, and that index is passed as the string key.
        m_inputNim.label.text = StringTableManager.Instance.GetString(TextCategory.RandomName_A, UnityEngine.Random.Range(0, StringTableManager.Instance.Count(TextCategory.RandomName_A)).ToString()) + StringTableManager.Instance.GetString(TextCategory.RandomName_B, UnityEngine.Random.Range(0, StringTableManager.Instance.Count(TextCategory.RandomName_B)).ToString());
        JudgeNickname(m_inputNim.label.text);
    }

    public void JudgeNickname(string a_str)
    {
        // A length outside 1 to 8 disables the confirm button; Validate applies the same limits to
        // the input label.
        if (a_str.Length > 8 || a_str.Length < 1)
        {
            m_nameBtn.isEnabled = false;
        }
        else
        {
            m_nameBtn.isEnabled = true;
        }
    }

    public void Checkfin()
    {
        OpenRegisterToLoading();
        DoRegister();
    }

    public void UndoLogin()
    {
        CloseCheckMessage();
    }

    #endregion

    #region Reset Account

    public void ResetAccount()
    {
        WarningSystem.Instance.ShowWarningMessageYesNo(ResetSureMsg, ResetAccountSure, null);
    }

    public void ResetAccountSure()
    {
        UserProfileManager.Ins.Nickname = String.Empty;
    }

    #endregion

    #region Re Download

    public void OnReDownload()
    {
        WarningSystem.Instance.ShowWarningMessageYesNo(ReDownloadSureMsg, ReDownloadSure, null);
    }

    public void ReDownloadSure()
    {
        AssetBundleDownloadManager.instance.ReDownload();
    }

    #endregion

    bool Validate()
    {
        if (m_inputNim.label.text.Length < 1 || m_inputNim.label.text.Length > 8)
        {
            return false;
        }

        return true;
    }

    #region Register
    public void DoRegister()
    {
        DoSimpleRegister();
    }

    /// <summary>
    /// Stores the nickname in the profile before posting it along with the login token and user id
    /// taken from ObraRoManager, so those need to be set before this runs.
    /// </summary>
    public void DoSimpleRegister()
    {
        m_saveNim = m_inputNim.label.text;
        UserProfileManager.Ins.Nickname = m_saveNim;
        SimpleRegisterRequest request = new SimpleRegisterRequest();
        request.token = ObraRoManager.Ins.logintoken;
        request.user_id = ObraRoManager.Ins.user_id;
        request.nickname = m_inputNim.label.text;
        request.regid = regid;
        UnityWebRequest.Instance.Post(request, true);
    }

    public void RegisterResponse(string jsonText)
    {
        // A new account: local user data is reset, the invite code is stored, the BGMVolume,
        // SEVolume and NotificationOn preferences are set to "1", and the returned credentials are
        // saved before logging in.
        RegisterResponse res = JsonConverter.ToObject<RegisterResponse>(jsonText);
        InitUserDataManager.Ins.InitializeData();
        UserProfileManager.Ins.InviteCode = res.inviteCode;
        PlayerPrefs.SetString("BGMVolume", "1");
        PlayerPrefs.SetString("SEVolume", "1");
        PlayerPrefs.SetString("NotificationOn", "1");
        m_saveAcc = res.account;
        m_savePwd = res.password;
        SaveProfile();
        DoLogin();
    }
    #endregion

    #region Download

    public void DoDownload()
    {
        // Sends the client version and platform number; TouchResponse decides whether downloading
        // can go on.
        TouchServerRequest request = new TouchServerRequest();
        request.ver = ApplicationInfo.VERSION;
        request.platform = ApplicationInfo.GetOSTypeInt();
        UnityWebRequest.Instance.Post(request, false);
    }

    protected EventDelegate eventDownloadFinish;

    public void TouchResponse(string jsonText)
    {
        TouchServerResponse res = JsonConverter.ToObject<TouchServerResponse>(jsonText);
        // On success the finish delegate is queued before the bundle download starts, so it is in
        // place when loading finishes; on failure only the version error is shown.
        if (res.Success)
        {
            DataManager.instance.onLoadFinish.Add(eventDownloadFinish);
            AssetBundleDownloadManager.instance.StartReady();
        }
        else
        {
            WarningSystem.Instance.ShowWarningMessage(m_verError_msg, null);
        }
    }
    #endregion

    bool m_bGTLogin = false;

    public void JudgeRegister()
    {
        // Subscribes before calling Login so the callback is not missed; JudgeRegisterIn
        // unsubscribes itself so a later login does not run the check again.
        ObraRoManager.Ins.LoginCallBack += JudgeRegisterIn;
        m_bGTLogin = true;
        ObraRoManager.Ins.Login();
    }

    public void JudgeRegisterIn()
    {
        ObraRoManager.Ins.LoginCallBack -= JudgeRegisterIn;
        m_bGTLogin = false;
        DoCheckNew();
    }

    public void OnApplicationPause(bool a_bPause)
    {
        if (!a_bPause)
        {
            if (m_bGTLogin)
            {
            }
        }
    }

    public void DoCheckNew()
    {
        SimpleIsNewRequest request = new SimpleIsNewRequest();
        request.user_id = ObraRoManager.Ins.user_id;
        UnityWebRequest.Instance.Post(request, false);
    }

    public void IsNewResponse(string jsonText)
    {
        SimpleIsNewResponse res = JsonConverter.ToObject<SimpleIsNewResponse>(jsonText);

        // A new user is sent to the nickname page to register; a known user keeps the server
        // nickname and logs in directly.
        if (res.isNew)
        {
            OpenRegister();
            return;
        }

        m_saveNim = res.nickName;
        OpenStartToLoading();
        DoLogin();
    }

    #region Login

    public void DoLogin()
    {
        DoSimpleLogin();
    }

    /// <summary>
    /// A random 5-character key is made for each login request and kept until LoginResponse
    /// combines it with the server's key2 and key3.
    /// </summary>
    string m_key1;

    public void DoSimpleLogin()
    {
        m_savePwd = UserProfileManager.Ins.Password;
        SimpleLoginRequest request = new SimpleLoginRequest();
        request.user_id = ObraRoManager.Ins.user_id;
        request.token = ObraRoManager.Ins.logintoken;
        m_key1 = Utility.RandomString(5);
        request.key1 = m_key1;
        UnityWebRequest.Instance.Post(request, true);
    }
    
    public void LoginResponse(string jsonText)
    {
        LoginResponse res = JsonConverter.ToObject<LoginResponse>(jsonText);

        m_saveAcc = UserProfileManager.Ins.Account;
        m_savePwd = UserProfileManager.Ins.Password;

        UserProfileManager.Ins.isLogin = true;
        UserProfileManager.Ins.Nickname = res.nickname;

        // An invite code that differs from the stored one means another account, so local user
        // data is reinitialised before the new code is saved.
        if (UserProfileManager.Ins.InviteCode != res.inviteCode)
        {
            Debug.Log("Account Reload");
            InitUserDataManager.Ins.InitializeData();
            UserProfileManager.Ins.InviteCode = res.inviteCode;
        }

        UserProfileManager.Ins.Nickname = res.nickname;
        DateTime registerdate;
        // If parsing fails, TryParse leaves the DateTime default, DateTime.MinValue, instead of
        // throwing.
        DateTime.TryParse(res.registerDate, out registerdate);
        UserProfileManager.Ins.RegisterDate = registerdate;

        SaveProfile();

        DateTime logintime;
        DateTime.TryParse(res.logintime, out logintime);

        // Needs the m_key1 sent with the latest DoSimpleLogin; billing setup on the next line
        // reads a key that SecretEncrypt provides.
        SecretEncrypt.Init(m_key1, res.key2, res.key3, logintime);

        BillingCenter.Instance.InitBilling(SecretEncrypt.GooglePlayKey);

        // With a recoverable battle the player chooses; otherwise the reject path runs directly.
        // Either path picks a stage and waits for sync.
        if(BattleRecover.Ins.CanDoRecover())
        {
            WarningSystem.Instance.ShowWarningMessageYesNo(RecoverBattleMsg, OnRecoverAccept, OnRecoverReject);
        }
        else
        {
            OnRecoverReject();
        }
    }

    void SaveProfile()
    {
        UserProfileManager.Ins.Account = m_saveAcc;
        UserProfileManager.Ins.Password = m_savePwd;
        UserProfileManager.Ins.Save();
    }

    void OnRecoverAccept()
    {
        BattleRecover.Ins.Begin();
        IntervalCamera.Instance.stageName = "Battle";
        InitUserDataManager.Ins.WaitSync();
    }

    void OnRecoverReject()
    {
        BattleRecover.Ins.Finish();
        IntervalCamera.Instance.stageName = "MainUI";
        InitUserDataManager.Ins.WaitSync();
    }
    #endregion
}
