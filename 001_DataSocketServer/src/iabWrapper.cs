/*
 * Connects Unity to an Android in-app billing helper through AndroidJavaObject calls and turns the
 * helper's JSON replies into BillingCenter results. initAndroidBilling creates the helper, and a
 * code-1 message then decides whether billing is available, which purchase, consume_inapp and
 * QueryDetail require. A purchase takes two steps: purchase starts it, a code-2 reply triggers
 * consume_inapp, and a code-3 reply parses the purchase JSON and reports to
 * BillingCenter.HandleBillingResult. isDoingBilling stops a second purchase from starting while
 * that chain runs.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// Shape of each JSON message parsed by msgReceiver. The default code of -1 matches no case, so a
/// message without a code is ignored.
/// </summary>
public class BillingMsg
{
    public int code = -1;

    public bool ret = false;
    public string desc;
    public string sign;
}

/// <summary>
/// Fields read from the purchase JSON in HandleConsume. orderId, productId and purchaseToken are
/// copied into the exchange request.
/// </summary>
public class AndroidBillingDesc
{
    public string orderId;             // 交易序號
    public string packageName;         // 廠商定義之套件名稱
    public string productId;           // id
    public long purchaseTime;          
    public int purchaseState;          // 0為已購買
    public string developerPayload;    // 廠商自訂的值
    public string purchaseToken;       // 驗證商店購買
}

public class iabWrapper : MonoBehaviour
{
    // 回主程式請使用
    private const string PURCHASE_REQUEST_CODE = "10001";

    // Android IAB
    private AndroidJavaObject m_IABHelperObj;

    /// <summary>
    /// Set only by a code-1 message. Until then purchase, consume_inapp and QueryDetail return
    /// false.
    /// </summary>
    private bool isBillingAvaiable = false;
    private bool isDoingBilling = false; // 外部不需要知道billing的狀態

    #region 初始化
    /// <summary>
    /// The first component to wake becomes Instance; later ones leave it unchanged.
    /// </summary>
    private static iabWrapper m_instance = null;
    public static iabWrapper Instance { get { return m_instance; } }

    private void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
        }
    }
    #endregion

    public void initAndroidBilling(string a_base64EncodedPublicKey)
    {
        // Any previous helper is released first, so re-initialising leaves a single live helper.
        dispose();
        m_IABHelperObj = new AndroidJavaObject("com.ignition.UNORPG.iabWrapper", a_base64EncodedPublicKey, "Billing");
    }

    public void dispose()
    {
        if (m_IABHelperObj != null)
        {
            m_IABHelperObj.Call("dispose");
            m_IABHelperObj.Dispose();
            m_IABHelperObj = null;
        }
    }
	
    public bool purchase(string a_SKU)
    {
        // Refuses while billing is unavailable or a purchase is in flight. On false,
        // BillingCenter.StartPurchase shows the unavailable message.
        if (!isBillingAvaiable || isDoingBilling)
        {
            return false;
        }

        if (iabWrapper.Instance.m_IABHelperObj != null)
        {
            isDoingBilling = true;
            m_IABHelperObj.Call("purchase", a_SKU, PURCHASE_REQUEST_CODE, "PRODUCT_SKU_AND_USER_IS_AND_DATE");
        }

        return true;
    }
	
    private void HandlePurchase(object[] ret)
    {
        // Cancel path: reports BILLING_CANCEL with a fresh request and frees the purchase slot.
        if (!(bool)ret[0])
        {
            BillingCenter.Instance.HandleBillingResult(
                BillingCode.BILLING_CANCEL,
                null);
            isDoingBilling = false;
        }
        else
        {
            // The success path keeps isDoingBilling set; it is cleared only after the consume
            // reply.
            string billingDesc = (string)ret[1];
            string billingSign = (string)ret[2];

            // 做後續訂單批配動作
            iabWrapper.Instance.consume_inapp(billingDesc, billingSign);
        }
    }
	
    /// <summary>
    /// Second step of a purchase: passes the purchase JSON and its signature to the helper's
    /// consume call. The reply arrives as code 3.
    /// </summary>
    public bool consume_inapp(string a_PurchaseJsonInfo, string a_Signature)
    {
        if (!isBillingAvaiable)
        {
            return false;
        }

        if (iabWrapper.Instance.m_IABHelperObj != null)
        {
            iabWrapper.Instance.m_IABHelperObj.Call("consume", "inapp", a_PurchaseJsonInfo, a_Signature);
        }

        return true;
    }
	
    private void HandleConsume(object[] ret)
    {
        if (!(bool)ret[0])
        {
            BillingCenter.Instance.HandleBillingResult(
                BillingCode.BILLING_CONSUME_FAIL,
                null);
        }
        else
        {
            // Single quotes become double quotes so the text parses as JSON. The converted text is
            // also what is sent as signatureData.
            string billingDesc = ((string)ret[1]).Replace('\'', '"');
            string billingSign = (string)ret[2];

            AndroidBillingDesc adrBillingDesc;
            try
            {
                 adrBillingDesc = JsonConverter.ToObject<AndroidBillingDesc>(billingDesc);
            }
            catch (JsonException e)
            {
                // A parse failure is still reported to the server as BILLING_FAIL, with
                // placeholder trxid and pid values.
                BillingExchangeRequest failRequest = new BillingExchangeRequest();
                failRequest.trxid = "0";
                failRequest.pid = "JsonFail";
                BillingCenter.Instance.HandleBillingResult(
                    BillingCode.BILLING_FAIL,
                    failRequest);

                Debug.LogError(e.Message);
                return;
            }

            BillingExchangeRequest request = new BillingExchangeRequest();
            request.trxid = adrBillingDesc.orderId;
            request.pid = adrBillingDesc.productId;
            request.signatureData = billingDesc;
            request.signature = billingSign;
            request.token = adrBillingDesc.purchaseToken;
            BillingCenter.Instance.HandleBillingResult(
                BillingCode.BILLING_SUCCEED,
                request);
        }
        
        // Clears the in-flight flag after a consume failure or a parsed success.
        isDoingBilling = false;
    }

    public bool QueryDetail(string strSKU)
    {
        if (!isBillingAvaiable)
        {
            return false;
        }

        if (iabWrapper.Instance.m_IABHelperObj != null)
        {
            m_IABHelperObj.Call("queryItemDetail", strSKU);
        }
        
        return true;
    }

    /// <summary>
    /// Shows the price from a successful code-4 reply in a warning dialog. Failures are ignored.
    /// </summary>
    private void HandleQueryDetail(object[] ret)
    {
        if (!(bool)ret[0])
        {
            return;
        }
        else
        {
            string price = (string)ret[1];
            WarningSystem.Instance.ShowWarningMessage("price",price);
        }
    }
	
    /************************** callback 專用*************************************/
    private void msgReceiver(string a_JsonMsg)
    {
        Debug.Log(a_JsonMsg);

        // A message that fails to parse is dropped after logging.
        BillingMsg msg = new BillingMsg();
        try
        {
            msg = JsonConverter.ToObject<BillingMsg>(a_JsonMsg);
        }
        catch (JsonException e)
        {
            Debug.Log(e.Message);
            return;
        }
		
        // Codes are 1 for the setup result, 2 for purchase, 3 for consume and 4 for item detail.
        // Each reply is repacked as {ok, desc, sign} for its handler, with empty strings on
        // failure. Any other code is ignored.
        switch(msg.code)
        {
			case 1: // setup 時的 billing是否開啟
            isBillingAvaiable = msg.ret;
            break;
        case 2:
            if (msg.ret)
            {
                HandlePurchase(new object[]{true, msg.desc, msg.sign});
            }
            else
            {
                HandlePurchase(new object[]{false, string.Empty, string.Empty});
            }
            break;
        case 3:
            if (msg.ret)
            {
				HandleConsume(new object[]{true, msg.desc, msg.sign});
            }
            else
            {
                HandleConsume(new object[]{false, string.Empty, string.Empty});
            }
            break;
        case 4:
            if(msg.ret)
            {
                HandleQueryDetail(new object[]{true, msg.desc, msg.sign});
            }
            else
            {
                HandleQueryDetail(new object[]{false, string.Empty, string.Empty});
            }
            break;
        }
    }
}
