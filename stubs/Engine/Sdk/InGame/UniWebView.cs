// Stand-in for the UniWebView web view plugin: no page is drawn; it records the URL it was asked
// to load and whether it is shown, and calls the callbacks. ReceiveMessage and Close stand for the
// page sending a message and the player closing the view. Built into the game's assembly, since
// its callbacks take the game's UniWebViewOrientation (GameDef.cs).
using UnityEngine;

public struct UniWebViewEdgeInsets
{
    public int top, left, bottom, right;
    public UniWebViewEdgeInsets(int top, int left, int bottom, int right) { this.top = top; this.left = left; this.bottom = bottom; this.right = right; }
}

public class UniWebViewMessage
{
    public readonly string rawMessage;
    public UniWebViewMessage(string rawMessage) { this.rawMessage = rawMessage; }
}

public class UniWebView : MonoBehaviour
{
    public delegate UniWebViewEdgeInsets InsetsForScreenOreitationDelegate(UniWebView webView, UniWebViewOrientation orientation);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

    public event InsetsForScreenOreitationDelegate InsetsForScreenOreitation;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event LoadCompleteDelegate OnLoadComplete;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;

    public string url;
    public bool loadOnStart;
    public bool backButtonEnable = true;
    public string loadedUrl;
    public bool shown;
    public UniWebViewEdgeInsets insets;

    void Start() { if (loadOnStart) Load(); }

    public void SetShowSpinnerWhenLoading(bool show) { }
    public void HideToolBar(bool animate) { }

    public void Load()
    {
        loadedUrl = url;
        bool ok = !string.IsNullOrEmpty(url);
        OnLoadComplete?.Invoke(this, ok, ok ? null : "no url");
    }

    public void Show()
    {
        if (InsetsForScreenOreitation != null) insets = InsetsForScreenOreitation(this, UniWebViewOrientation.Portrait);
        shown = true;
    }

    public void Hide() { shown = false; }

    public void ReceiveMessage(string raw) { OnReceivedMessage?.Invoke(this, new UniWebViewMessage(raw)); }

    public void Close()
    {
        if (OnWebViewShouldClose == null || OnWebViewShouldClose(this)) Destroy(this);
    }
}
