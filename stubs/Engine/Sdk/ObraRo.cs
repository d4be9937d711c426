// Stand-in for the platform's sign-in and billing component (ObraRo) and its AES helper. Open
// answers at once through the registered callbacks: sign-in signs in any name (SignInName, set by
// the start or a test); billing and purchases answer unpaid (CANCEL) unless a test's own call to
// MarkPaid gave a paid purchase id. Pages are URLs under PageRoot, a setting on 127.0.0.1. No page
// is drawn, so screen insets are not used. The protocol and result enums are the game's
// (FenvaVel.cs), so they are taken here as Enum and the callbacks as Delegate, called with the
// result member of that name.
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
        readonly Dictionary<string, Delegate> callBacks = new Dictionary<string, Delegate>();

        public event Action InsetsForScreenOreitation;
        public void InsetsForScreenOreitationDefault() { }

        public void Init(string code) { gameCode = code; Ins = this; }
        public void SetTestMode(bool test) { testMode = test; }
        public void SetCleanCallBackOnSecneLoad(bool clean) { cleanCallBackOnSceneLoad = clean; }
        public void SetAnnURL(string url, string testUrl) { annURL = url; annTestURL = testUrl; }

        public void RegisterCallBack(Enum protocol, Delegate callBack)
        {
            callBacks.TryGetValue(protocol.ToString(), out Delegate d);
            callBacks[protocol.ToString()] = Delegate.Combine(d, callBack);
        }

        public void UnRegisterCallBack(Enum protocol, Delegate callBack)
        {
            if (callBacks.TryGetValue(protocol.ToString(), out Delegate d)) callBacks[protocol.ToString()] = Delegate.Remove(d, callBack);
        }

        public void Open(Enum protocol, string[] paramValues)
        {
            string name = protocol.ToString(), arg = paramValues != null && paramValues.Length > 0 ? paramValues[0] : "";
            lastPage = name == "ANNOUNCE" ? (testMode ? annTestURL : annURL) : PageRoot + name.ToLowerInvariant() + "?p=" + arg;
            string result = "SUCCESS", value = "", message = "";
            switch (name)
            {
                case "LOGIN": value = SignInName; message = Guid.NewGuid().ToString("N"); break;
                case "FBLOGIN": value = arg; message = Guid.NewGuid().ToString("N"); break;
                case "BILLING": case "PURCHASE_1": case "PURCHASE_2":
                    if (paidId == null) result = "CANCEL";
                    else { message = paidId; if (name != "PURCHASE_1") paidId = null; }
                    break;
            }
            if (callBacks.TryGetValue(name, out Delegate d) && d != null)
                foreach (Delegate cb in d.GetInvocationList())
                    cb.DynamicInvoke(Enum.Parse(cb.Method.GetParameters()[0].ParameterType, result), value, message);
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
