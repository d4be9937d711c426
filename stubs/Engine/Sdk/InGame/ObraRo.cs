// Stand-in for the platform's sign-in and billing component (ObraRo) and its AES helper, built into
// the game's assembly beside the platform's own FenvaVel.cs. Open answers at once through the
// registered callbacks: sign-in signs in any name (SignInName, set by the start or a test);
// billing and purchases answer unpaid (CANCEL) unless a test's own call to MarkPaid gave a paid
// purchase id. Pages are URLs under PageRoot, a setting on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace FenvaVel
{
    public class ObraRo : MonoBehaviour
    {
        public static ObraRo Ins { get; private set; }
        public static string PageRoot = "http://127.0.0.1/obraro/";
        public static string SignInName = "player";
        static string paidId;

        // Only a test calls this: the next billing or purchase answers paid with this id.
        public static void MarkPaid(string purchaseId) { paidId = purchaseId; }

        public string gameCode, lastPage;
        public bool testMode, cleanCallBackOnSceneLoad;
        string annURL, annTestURL;
        readonly Dictionary<ObraRo_PROTOCOL, CMMessageDelegate> callBacks = new Dictionary<ObraRo_PROTOCOL, CMMessageDelegate>();

        public event UniWebView.InsetsForScreenOreitationDelegate InsetsForScreenOreitation;
        public UniWebViewEdgeInsets InsetsForScreenOreitationDefault(UniWebView webView, UniWebViewOrientation orientation) { return new UniWebViewEdgeInsets(0, 0, 0, 0); }

        public void Init(string code) { gameCode = code; Ins = this; }
        public void SetTestMode(bool test) { testMode = test; }
        public void SetCleanCallBackOnSecneLoad(bool clean) { cleanCallBackOnSceneLoad = clean; }
        public void SetAnnURL(string url, string testUrl) { annURL = url; annTestURL = testUrl; }

        public void RegisterCallBack(ObraRo_PROTOCOL protocol, CMMessageDelegate callBack)
        {
            callBacks.TryGetValue(protocol, out CMMessageDelegate d);
            callBacks[protocol] = d + callBack;
        }

        public void UnRegisterCallBack(ObraRo_PROTOCOL protocol, CMMessageDelegate callBack)
        {
            if (callBacks.TryGetValue(protocol, out CMMessageDelegate d)) callBacks[protocol] = d - callBack;
        }

        public void Open(ObraRo_PROTOCOL protocol, string[] paramValues)
        {
            string arg = paramValues != null && paramValues.Length > 0 ? paramValues[0] : "";
            lastPage = protocol == ObraRo_PROTOCOL.ANNOUNCE ? (testMode ? annTestURL : annURL) : PageRoot + protocol.ToString().ToLowerInvariant() + "?p=" + arg;
            ObraRo_RESULT result = ObraRo_RESULT.SUCCESS;
            string value = "", message = "";
            switch (protocol)
            {
                case ObraRo_PROTOCOL.LOGIN: value = SignInName; message = Guid.NewGuid().ToString("N"); break;
                case ObraRo_PROTOCOL.FBLOGIN: value = arg; message = Guid.NewGuid().ToString("N"); break;
                case ObraRo_PROTOCOL.BILLING: case ObraRo_PROTOCOL.PURCHASE_1: case ObraRo_PROTOCOL.PURCHASE_2:
                    if (paidId == null) result = ObraRo_RESULT.CANCEL;
                    else { message = paidId; if (protocol != ObraRo_PROTOCOL.PURCHASE_1) paidId = null; }
                    break;
            }
            if (callBacks.TryGetValue(protocol, out CMMessageDelegate cb) && cb != null) cb(result, value, message);
        }
    }

    // AES (Rijndael, 128-bit block, CBC, PKCS7) of the text, as base64; a key or IV shorter than
    // a valid size is padded with zero bytes.
    public static class AES
    {
        public static string EncryptRJ(string key, string iv, string text, int blockSize)
        {
            using Aes aes = Aes.Create();
            byte[] k = Encoding.UTF8.GetBytes(key);
            Array.Resize(ref k, k.Length <= 16 ? 16 : k.Length <= 24 ? 24 : 32);
            byte[] v = Encoding.UTF8.GetBytes(iv);
            Array.Resize(ref v, blockSize / 8);
            byte[] data = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(aes.CreateEncryptor(k, v).TransformFinalBlock(data, 0, data.Length));
        }
    }
}
