using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using LitJson;

public class BillingCenter : MonoBehaviour
{
    private const string BILLING_ORDER_KEY = "BillingOrderID";
    private const string BILLING_ORDER_COST = "BillingOrderCost";
    private const string BILLING_ORDER_TARGET = "BillingOrderTarget";

    private int m_costValue = 0;
    private int m_targetValue = 0;

    // 訊息
    public UIWarningMsg m_purchaseNotFinishMsg;
    public UIWarningMsg m_purchaseRetryMsg;
    public UIWarningMsg m_purchaseRetryForceMsg;
    public UIWarningMsg m_billingFailMsg;
    public UIWarningMsg m_billingUnavailabeMsg;
    public UIWarningMsg m_billingCancelMsg;
    public UIWarningMsg m_billingTimeOutMsg;

    private billingCBFunc m_CBFunc;

	#region 內部使用
    private bool m_IsNeedQueryState = false;

    private float totalTime = 0;  // timeout 用時間
    private float roundTime = 0;  // 每個 tick 用時間

    private string m_CacheItemName = string.Empty;
    private string m_cacheOrderId = string.Empty;
	#endregion
	#region 設定值
    public float limitSecond = 60.0f;  // timeout 上限值
    public float tickSecond = 4.0f;    // 每個 tick 的時間
	#endregion

    #region 初始化
    private static BillingCenter m_instance = null;
    public static BillingCenter Instance { get { return m_instance; } }

    private void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
        }
    }

    void OnDestroy()
    {
        WebResponseDispatcher.UnRegister("BillingOrderResponse", new ResponseCallback(HandleBillingOrderResponse));
        WebResponseDispatcher.UnRegister("BillingExchangeResponse", new ResponseCallback(HandleBillingExchangeResponse));
        WebResponseDispatcher.UnRegister("BillingCheckResponse", new ResponseCallback(HandleQueryBillingState));
    }
    #endregion

    #region 後續步驟
    void FixedUpdate()
    {
        QueryBillingState();
    }
    #endregion

    #region 通用流程
    public void InitBilling(string billingKey)
    {
        // 註冊伺服器callback
        WebResponseDispatcher.Register("BillingOrderResponse", new ResponseCallback(HandleBillingOrderResponse));
        WebResponseDispatcher.Register("BillingExchangeResponse", new ResponseCallback(HandleBillingExchangeResponse));
        WebResponseDispatcher.Register("BillingCheckResponse", new ResponseCallback(HandleQueryBillingState));

        // 依平台做後續流程
#if UNITY_ANDROID
        iabWrapper.Instance.initAndroidBilling(billingKey);
#endif
    }

    public void ApplyCallBack(billingCBFunc a_callBack)
    {
        m_CBFunc = a_callBack;
    }

    public void RetryBilling(bool a_bForce = false)
    {
        if (PlayerPrefs.HasKey(BILLING_ORDER_KEY))
        {
            WarningSystem.Instance.ShowWarningMessageYesNo(m_purchaseRetryMsg, RetrySure, EndBillingFlow);
        }
        else if (a_bForce)
        {
            WarningSystem.Instance.ShowWarningMessageYesNo(m_purchaseRetryForceMsg, RetrySure);
        }
    }

    private void RetrySure()
    {
        StartBillingFlow();
        StartQueryBillingState(true);
    }
    #endregion

    #region iPhone/iPad 專用流程
    public void ThirdParty()
    {
        if (PlayerPrefs.HasKey(BILLING_ORDER_KEY))
        {
            RetryBilling();
        }
        else
        {
            ObraRoManager.Ins.Billing();
        }
    }
    #endregion

    #region Android 專用流程
    /* 流程順序 : BuyItem -> HandleBillingOrderResponse -> StartPurchase -> HandleBillingResult -> HandleBillingExchangeResponse -> StartQueryBillingState -> QueryBillingState -> HandleQueryBillingState
     * BuyItem                   : 開始訂單   (做是否訂單未結束檢查、做暫存動作、產生訂單)
     * HandleBillingOrderResponse: 收到訂單   (做訂單快取、起始線上查詢)
     * StartPurchase             : 呼叫購物SDK(強制等到訂單回傳後才動作)
     * HandleBillingResult       : 交易結束   (轉發給後端，等成功與否訊息)
     * HandleBillingExchangeResponse: 快取更新 (若後端成功，開始查詢，若成功刪除快取。失敗，則砍線上查詢訊號)
     */

    /*** 介面 ***/
    public void BuyItem(string a_ItemName, int a_cost, int a_target)
    {
        if (PlayerPrefs.HasKey(BILLING_ORDER_KEY))
        {
            RetryBilling();
            return;
        }

        StringBuilder sb = new StringBuilder();
        sb.Append(a_ItemName);
        m_CacheItemName = sb.ToString();

        m_costValue = a_cost;
        PlayerPrefs.SetInt(BILLING_ORDER_COST, m_costValue);

        m_targetValue = a_target;
        PlayerPrefs.SetInt(BILLING_ORDER_TARGET, m_targetValue);
        PlayerPrefs.Save();

        // 送出訂單
        BillingOrderRequest request = new BillingOrderRequest();
        request.productId = m_CacheItemName;
        request.os = ApplicationInfo.GetOSType();
        UnityWebRequest.Instance.Post(request);

        // 啟動配套，避免跳出過場動畫(直到真的訂單回傳)
        StartBillingFlow();
    }
    
    private void HandleBillingOrderResponse(string jsonString)
    {
        try
        {
            BillingOrderResponse response = JsonConverter.ToObject<BillingOrderResponse>(jsonString);
            if (response.billingOrderID < 0)
            {
                WarningSystem.Instance.ShowWarningMessage(m_billingFailMsg);
                EndBillingFlow();
                return;
            }

            m_cacheOrderId = response.billingOrderID.ToString();
            PlayerPrefs.SetString(BILLING_ORDER_KEY, m_cacheOrderId);
            PlayerPrefs.Save();

            ObraRoManager.Ins.Purchase1(response.billingOrderID.ToString());
        }
        catch (JsonException e)
        {
            Debug.Log(e.Message);
            EndBillingFlow();
        }
    }

    public void StartPurchase()
    {
        if (!iabWrapper.Instance.purchase(m_CacheItemName))
        {
            WarningSystem.Instance.ShowWarningMessage(m_billingUnavailabeMsg);
        }
    }

    public void HandleBillingResult(BillingCode a_Code, BillingExchangeRequest a_Request)
    {
        if (a_Request == null)
        {
            a_Request = new BillingExchangeRequest();
        }

        a_Request.oid = SecretEncrypt.Encrypt(GetCacheOrderID());
        a_Request.billingCode = (short)a_Code;
        a_Request.sid = 0;
        a_Request.OSType = ApplicationInfo.GetOSType();
        UnityWebRequest.Instance.Post(a_Request);

        if (a_Code != BillingCode.BILLING_SUCCEED)
        {
            return;
        }

        ObraRoManager.Ins.Purchase2(
            GetCacheOrderID().ToString(), 
            a_Request.pid, 
            a_Request.signatureData, 
            a_Request.signature, 
            a_Request.token,
            PlayerPrefs.GetInt(BILLING_ORDER_COST),
            PlayerPrefs.GetInt(BILLING_ORDER_TARGET));
    }

    private void HandleBillingExchangeResponse(string jsonString)
    {
        try
        {
            BillingExchangeResponse response = JsonConverter.ToObject<BillingExchangeResponse>(jsonString);
            if (response.billingCode == 8)
            {
                StartQueryBillingState(true);
            }
            else
            {
                EndBillingFlow();

                if (m_CBFunc != null)
                {
                    m_CBFunc.Invoke((BillingCode)response.billingCode, response.msg);
                }
            }
        }
        catch (JsonException e)
        {
            Debug.Log(e.Message);
        }
    }
    #endregion

    #region iPhone/iPad 專用流程
    public void OnThirdPartyFinish(string a_id)
    {
        StartBillingFlow();
        PlayerPrefs.SetString(BILLING_ORDER_KEY, a_id);
        PlayerPrefs.Save();
        StartQueryBillingState(true);
    }
    #endregion

    #region iPhone/iPad/android通用流程(付款單查詢)，進行完 BillingCenter.cs 之後 的流程控管流程
    private void StartQueryBillingState(bool init = false)
    {
        if (init)
        {
            totalTime = 0;
        }

        roundTime = 0;
        m_IsNeedQueryState = true;
    }

    private void QueryBillingState()
    {
        if (!m_IsNeedQueryState)
        {
            return;
        }

		// 檢查 timeout
        if (totalTime > limitSecond)
        {
            UnityWebRequest.Instance.EndHaltForConnection();
            WarningSystem.Instance.ShowWarningMessage(m_billingTimeOutMsg);
            m_IsNeedQueryState = false;
            return;
        }

		// 檢查 tick
        float tickTime = Time.deltaTime;
        roundTime += tickTime;
        totalTime += tickTime;
        if (roundTime > tickSecond)
        {
            CheckBilling2OkRequest request = new CheckBilling2OkRequest();
            request.curCash = UserProfileManager.Ins.GetCoin(CoinDef.SHOP);
            UnityWebRequest.Instance.Post(request, false);
            m_IsNeedQueryState = false;
        }
    }

    private void HandleQueryBillingState(string jsonString)
    {
        try
        {
            CheckBillingOkResponse response = JsonConverter.ToObject<CheckBillingOkResponse>(jsonString);
            if (response.billingCode == 2)
            {
                StartQueryBillingState(false);
            }
            else
            {
                EndBillingFlow();
				
                if (m_CBFunc != null)
                {
                    m_CBFunc.Invoke((BillingCode)response.billingCode, string.Empty);
                }
            }
        }
        catch (JsonException e)
        {
            Debug.Log(e.Message);
        }
    }
	
    /*** common use */
    private string GetCacheOrderID()
    {
        if (PlayerPrefs.HasKey(BILLING_ORDER_KEY))
        {
            return PlayerPrefs.GetString(BILLING_ORDER_KEY);
        }
        return "0";
    }
    #endregion
	
    public void StartBillingFlow()
    {
        UnityWebRequest.Instance.StartHaltForConnection();
    }

    public void EndBillingFlow()
    {
        UnityWebRequest.Instance.EndHaltForConnection();
        PlayerPrefs.DeleteKey(BILLING_ORDER_KEY);
        PlayerPrefs.DeleteKey(BILLING_ORDER_COST);
        PlayerPrefs.DeleteKey(BILLING_ORDER_TARGET);
        PlayerPrefs.Save();
    }
}
