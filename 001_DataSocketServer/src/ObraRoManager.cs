/*
 * Connects the game to the ObraRo service. One scene instance adds the ObraRo component, registers
 * result handlers for login, billing, both purchase steps and service, and unregisters them when
 * destroyed. Each request builds a packet of game code, user id, IP and time, serializes it to
 * JSON, AES-encrypts and URL-escapes it, and passes it as the only parameter to ObraRo.Ins.Open.
 * Login should come first, since later packets carry the user_id it stores. Purchase1 keeps the
 * returned purchase id, which Purchase2 sends. A login result asking for Facebook runs Facebook
 * init and login, then opens FBLOGIN with the Facebook user id.
 */
using UnityEngine;
using FenvaVel;
using Facebook;

/// <summary>
/// Request body for Billing; Announce reuses it as well.
/// </summary>
public class BillingPacket
{
	public string gamecode;
	public int		sid;
	public string   uid;
	public string   ip;
	public int		time;

	public string ToJson()
	{
		return JsonConverter.ToJson (this);
	}
}

/// <summary>
/// First purchase step body: the billing fields plus order id and platform.
/// </summary>
public class Purchase1Packet
{
	public string gamecode;
	public int		sid;
	public string	uid;
	public string	oid;
	public string	platform;
	public string	ip;
	public int		time;
	
	public string ToJson()
	{
		return JsonConverter.ToJson (this);
	}
}

/// <summary>
/// Second purchase step body; purchase holds the id returned by step one, and the signature fields
/// come from the caller.
/// </summary>
public class Purchase2Packet
{
	public string gamecode;
	public int		sid;
	public string   uid;
	public string   oid;
	public string   platform;
	public string   purchase;
	public string	pid;
	public int		money;
	public int		point;
	public string signatureData;
	public string signature;
	public string token;
	public string   ip;
	public int		time;
	
	public string ToJson()
	{
		return JsonConverter.ToJson (this);
	}
}

public class ServicePacket
{
	public string gamecode;
	public int		sid;
	public string   uid;
	public string   ip;
	public int		time;
	
	public string ToJson()
	{
		return JsonConverter.ToJson (this);
	}
}

public class ObraRoManager : MonoBehaviour
{
	public delegate void CallDelegate();
	/// <summary>
	/// Called with no arguments after a successful login, once user_id and logintoken are set.
	/// </summary>
	public CallDelegate LoginCallBack;

	//遊戲代碼
	const string BILLING_PURCHASE_ID = "BillingPurchaseID";
	/// <summary>
	/// Game code placed in every packet and passed to ObraRo.Init.
	/// </summary>
	string m_code = "YOUR_GAME_CODE";
	//金鑰
	string m_key = "YOUR_AES_KEY";
	string m_iv = "YOUR_AES_IV";
	//Facebook的APPID
	string m_fbTestAppId = "YOUR_FACEBOOK_TEST_APP_ID";
	string m_fbAppId = "YOUR_FACEBOOK_APP_ID";
	/// <summary>
	/// Turns on ObraRo test mode and makes Facebook init use the test app id.
	/// </summary>
	bool m_bTest = false;
	string recevMsg;

	//產生後由系統回傳
	[HideInInspector]public string user_id = string.Empty;//用戶編號
	/// <summary>
	/// Set from the message of a successful login result.
	/// </summary>
	[HideInInspector]public string logintoken=string.Empty;

	//使用方式：
	//UNITY : ObraRoManager.Ins 初始化完後(約遊戲開啟1~3秒)即可使用
	[HideInInspector]public string purchaseid = string.Empty;



	private static ObraRoManager m_instance = null;
	public static ObraRoManager Ins {
		get { return m_instance;}
	}
	/// <summary>
	/// The first instance to wake becomes the singleton; Start and OnDestroy check for it, so later
	/// copies do nothing.
	/// </summary>
	void Awake() {
		if(m_instance == null)
		{
			m_instance = this;
		}
	}

	void Start () {
		// Only the singleton runs Init, so a duplicate never adds a second ObraRo or registers the
		// handlers twice.
		if(m_instance == this)
		{
			Init();
		}
	}
	void Init()
	{
		// Setup runs only when this object has no ObraRo yet; handlers are then registered through
		// ObraRo.Ins right after the component is added and initialized.
		if (base.GetComponent<ObraRo>() == null) {
			ObraRo obraRo = base.gameObject.AddComponent<ObraRo> ();
			obraRo.Init (m_code);

			ObraRo.Ins.RegisterCallBack (ObraRo_PROTOCOL.LOGIN, OnLoginFinish);
			ObraRo.Ins.RegisterCallBack (ObraRo_PROTOCOL.BILLING, OnBillingFinish);
			ObraRo.Ins.RegisterCallBack (ObraRo_PROTOCOL.PURCHASE_1, OnPurchase1Finish);
			ObraRo.Ins.RegisterCallBack (ObraRo_PROTOCOL.PURCHASE_2, OnPurchase2Finish);
			ObraRo.Ins.RegisterCallBack (ObraRo_PROTOCOL.SERVICE, OnServiceFinish);

			ObraRo.Ins.InsetsForScreenOreitation += ObraRo.Ins.InsetsForScreenOreitationDefault;

			ObraRo.Ins.SetTestMode (m_bTest);
			ObraRo.Ins.SetCleanCallBackOnSecneLoad (false);
		}
	}

	void Update () {

	}

	void OnDestroy() {
		// Removes the same five handlers Init registered, skipping this when ObraRo.Ins is null.
		if(m_instance == this)
		{
			if (ObraRo.Ins != null) {
				ObraRo.Ins.UnRegisterCallBack (ObraRo_PROTOCOL.LOGIN, OnLoginFinish);
				ObraRo.Ins.UnRegisterCallBack (ObraRo_PROTOCOL.BILLING, OnBillingFinish);
				ObraRo.Ins.UnRegisterCallBack (ObraRo_PROTOCOL.PURCHASE_1, OnPurchase1Finish);
				ObraRo.Ins.UnRegisterCallBack (ObraRo_PROTOCOL.PURCHASE_2, OnPurchase2Finish);
				ObraRo.Ins.UnRegisterCallBack (ObraRo_PROTOCOL.SERVICE, OnServiceFinish);
			}
		}
	}
	//遊戲登入
	public void Login()
	{
		// Opens login with no parameters; the outcome arrives in OnLoginFinish.
		ObraRo.Ins.Open (ObraRo_PROTOCOL.LOGIN, null);
	}
	/// <summary>
	/// On success, value becomes the user id and message the login token. FB_LOGIN switches to
	/// Facebook sign-in, which ends by opening FBLOGIN. Any other result is logged by name.
	/// </summary>
	public void OnLoginFinish(ObraRo_RESULT result, string value, string message)
	{
		if (result == ObraRo_RESULT.SUCCESS) {
			user_id = value;
			logintoken = message;

			if( LoginCallBack != null )
				LoginCallBack();
		} else if( result == ObraRo_RESULT.FB_LOGIN) {
			FBLogin();
		} else {
			// The name lookup depends on ObraRoDefine's list order matching the result enum.
			Debug.LogError("ObraRo Login Error: " + ObraRoDefine.ObraRo_RESULT_NAME[(int)result] + " " + value + " " + message);
		}
	}

	//遊戲付費
	public void Billing()
	{
		BillingPacket p = new BillingPacket();
		p.gamecode = m_code;
		// Server id is always sent as 0.
		p.sid = 0;
		p.uid =  user_id;
		p.ip =  Network.player.ipAddress;
		// Takes only the Millisecond component of Now, not a full timestamp.
		p.time = TempDataManager.Ins.Now.Millisecond;
		Debug.Log("Obraro Billing: " + p.ToJson());
		string[] paramValues = new string[1];
		// JSON is AES-encrypted with the stored key and IV, passing 128 as the last argument, then
		// escaped for use in a URL.
		paramValues[0] = System.Uri.EscapeDataString(AES.EncryptRJ(m_key, m_iv, p.ToJson(), 128));
		ObraRo.Ins.Open (ObraRo_PROTOCOL.BILLING, paramValues);
	}
	public void OnBillingFinish(ObraRo_RESULT result, string value, string message)
	{
		if (result == ObraRo_RESULT.SUCCESS) {
			// Passes the returned message to BillingCenter to continue the third-party flow.
			BillingCenter.Instance.OnThirdPartyFinish(message);
		} else {
			Debug.LogError("ObraRo Billing Error: " + ObraRoDefine.ObraRo_RESULT_NAME[(int)result] + " " + value + " " + message);
			// The result name becomes the warning title; value and message form its text.
			WarningSystem.Instance.ShowWarningMessage(ObraRoDefine.ObraRo_RESULT_NAME[(int)result], value + " " + message);
		}
	}

	//遊戲購買流程1
	public void Purchase1(string orderid)
	{
		Purchase1Packet p = new Purchase1Packet();
		p.gamecode = m_code;
		p.sid = 0;
		p.uid =  user_id;
		p.oid = orderid;
		// Platform is fixed to Android, here and in Purchase2.
		p.platform = "Android";
		p.ip =  Network.player.ipAddress;
		p.time = TempDataManager.Ins.Now.Millisecond;
		string[] paramValues = new string[1];
		paramValues[0] = System.Uri.EscapeDataString(AES.EncryptRJ(m_key, m_iv, p.ToJson(), 128));
		Debug.Log("Purchase String: "+paramValues[0]);
		ObraRo.Ins.Open (ObraRo_PROTOCOL.PURCHASE_1, paramValues);
	}
	public void OnPurchase1Finish(ObraRo_RESULT result, string value, string message)
	{
		// Keeps the returned purchase id in memory and in PlayerPrefs, saving at once so Purchase2
		// can still read it after a restart. Then lets BillingCenter start the store purchase.
		if (result == ObraRo_RESULT.SUCCESS) {
			purchaseid = message;
			PlayerPrefs.SetString(BILLING_PURCHASE_ID, purchaseid);
			PlayerPrefs.Save ();
			BillingCenter.Instance.StartPurchase ();
		} else {
			// A failure ends the billing flow before the error is logged and shown.
			BillingCenter.Instance.EndBillingFlow();
			Debug.LogError("ObraRo Purchase1 Error: " + ObraRoDefine.ObraRo_RESULT_NAME[(int)result] + " " + value + " " + message);
			WarningSystem.Instance.ShowWarningMessage(ObraRoDefine.ObraRo_RESULT_NAME[(int)result], value + " " + message);
		}
	}

	//遊戲購買流程2
	public void Purchase2(string orderid, string pid, string signatureData, string signature, string token, int a_cost, int a_target)
	{
		Purchase2Packet p = new Purchase2Packet();
		p.gamecode = m_code;
		p.sid = 0;
		p.uid =  user_id;
		p.oid = orderid;
		p.platform = "Android";
		p.ip =  Network.player.ipAddress;
		p.time = TempDataManager.Ins.Now.Millisecond;
		p.purchase = purchaseid;
		// Falls back to the saved id when purchaseid is empty, as after an app restart between the
		// two steps.
		if(p.purchase == string.Empty)
		{
			p.purchase = PlayerPrefs.GetString(BILLING_PURCHASE_ID);
		}
		p.pid = pid;//項目

		// The cost goes out as money and the target as point.
		p.money = a_cost;
		p.point = a_target;
		p.signatureData = signatureData;
		p.signature = signature;
		p.token = token;

		string[] paramValues = new string[1];
		paramValues[0] = System.Uri.EscapeDataString(AES.EncryptRJ(m_key, m_iv, p.ToJson(), 128));
		Debug.Log("Purchase2 String: "+paramValues[0]);
		ObraRo.Ins.Open (ObraRo_PROTOCOL.PURCHASE_2, paramValues);
	}
	public void OnPurchase2Finish(ObraRo_RESULT result, string value, string message)
	{
		if (result == ObraRo_RESULT.SUCCESS) {
			//不需特殊處理
		} else {
			// Same failure handling as Purchase1: end the flow, log, and warn.
			BillingCenter.Instance.EndBillingFlow();
			Debug.LogError("ObraRo Purchase2 Error: "+ ObraRoDefine.ObraRo_RESULT_NAME[(int)result] + " " + value + " " + message);
			WarningSystem.Instance.ShowWarningMessage(ObraRoDefine.ObraRo_RESULT_NAME[(int)result], value + " " + message);
		}
	}

	//玩家客服 贊助、客服
	public void Service()
	{
		ServicePacket p = new ServicePacket();
		p.gamecode = m_code;
		p.sid = 0;
		p.uid =  user_id;
		p.ip =  Network.player.ipAddress;
		p.time = TempDataManager.Ins.Now.Millisecond;
		Debug.Log("Obraro Service: " + p.ToJson());
		string[] paramValues = new string[1];
		paramValues[0] = System.Uri.EscapeDataString(AES.EncryptRJ(m_key, m_iv, p.ToJson(), 128));
		ObraRo.Ins.Open (ObraRo_PROTOCOL.SERVICE, paramValues);
	}
	public void OnServiceFinish(ObraRo_RESULT result, string value, string message)
	{
		if (result == ObraRo_RESULT.SUCCESS) {
			//不需特殊處理
		} else {
			// Service failures are only logged; no warning is shown.
			Debug.LogError("ObraRo Service Error: " + ObraRoDefine.ObraRo_RESULT_NAME[(int)result] + " " + value + " " + message);
		}
	}

	//遊戲公告
	public void Announce()
	{
		// Reuses the billing packet layout for announcements.
		BillingPacket p = new BillingPacket();
		p.gamecode = m_code;
		p.sid = 0;
		p.uid =  user_id;
		p.ip =  Network.player.ipAddress;
		p.time = TempDataManager.Ins.Now.Millisecond;
		Debug.Log("Obraro Announce: " + p.ToJson());
		string[] paramValues = new string[1];
		paramValues[0] = System.Uri.EscapeDataString(AES.EncryptRJ(m_key, m_iv, p.ToJson(), 128));
		// Sets the announcement URLs from the first two config entries before opening, so
		// AnnounceURL must hold at least two.
		ObraRo.Ins.SetAnnURL (DataManager.Config.AnnounceURL [0], DataManager.Config.AnnounceURL [1]);
		ObraRo.Ins.Open (ObraRo_PROTOCOL.ANNOUNCE, paramValues);
	}

	//FB登入
	private void FBLogin(){
		// Signs out any current session first. Test mode chooses the test app id.
		if(FB.IsLoggedIn)
			FB.Logout();
		if(m_bTest)
			FB.Init(OnFBInitComplete, m_fbTestAppId, true, true, true, false, true);
		else
			FB.Init(OnFBInitComplete, m_fbAppId, true, true, true, false, true);
	}
	private void OnFBInitComplete(){
		// If not signed in after init, requests public_profile and continues in OnFBLoginCallback.
		// Otherwise it sends the Facebook user id straight to FBLOGIN.
		if (!FB.IsLoggedIn)
			FB.Login("public_profile", OnFBLoginCallback);
		else {
			string[] paramValues = new string[1];
			paramValues[0] = FB.UserId;
			ObraRo.Ins.Open (ObraRo_PROTOCOL.FBLOGIN, paramValues);
		}
	}
	
	/// <summary>
	/// Errors are logged and a cancelled login is only noted. On success, the Facebook user id goes
	/// to FBLOGIN as is, without the AES step the other requests use.
	/// </summary>
	private void OnFBLoginCallback(FBResult result){
		if (result.Error != null) {
			Debug.LogError("ObraRo FB Error: " + result.Error);
		} else if (!FB.IsLoggedIn) {
			Debug.Log("ObraRo FBLogin cancelled by Player");
		} else {
			string[] paramValues = new string[1];
			paramValues[0] = FB.UserId;
			ObraRo.Ins.Open (ObraRo_PROTOCOL.FBLOGIN, paramValues);
		}
	}

}
