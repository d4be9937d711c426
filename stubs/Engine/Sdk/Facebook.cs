// Stand-in for the Facebook sign-in SDK: any name signs in (FB.SignInName, set by the start or a
// test) and every callback is called at once; no network.
using System;
using System.Text.Json;

namespace Facebook
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isGameShown);
    public delegate void FacebookDelegate(FBResult result);

    public class FBResult
    {
        public string Error { get; private set; }
        public string Text { get; private set; }
        public FBResult(string text, string error = null) { Text = text; Error = error; }
    }

    public static class FB
    {
        public static string SignInName = "player";
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }
        public static string UserId { get; private set; } = "";
        public static string AccessToken { get; private set; } = "";

        public static void Init(InitDelegate onInitComplete, string appId, bool cookie, bool logging, bool status, bool xfbml, bool frictionlessRequests, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { }

        public static void Login(string scope, FacebookDelegate callback)
        {
            IsLoggedIn = true;
            UserId = SignInName;
            AccessToken = Guid.NewGuid().ToString("N");
            callback?.Invoke(new FBResult(""));
        }

        public static void Logout()
        {
            IsLoggedIn = false;
            UserId = AccessToken = "";
        }

        // The people the request dialog's user picks when the call names none (set by a test).
        public static string[] Picked = new string[0];

        // The request dialog: the invited ids are the given ones, else the picked ones.
        public static void AppRequest(string message, string[] to, object filters, string[] exclude, int? max, string data, string title, FacebookDelegate callback)
        {
            callback?.Invoke(new FBResult(JsonSerializer.Serialize(new { request = Guid.NewGuid().ToString("N"), to = to ?? Picked })));
        }
    }
}
