/*
 * Shows an announcement page in a web view owned by the first scene instance of this component.
 * ShowAnnoucement loads baseURL, and the view only becomes visible once loading succeeds while the
 * show flag is still set. Any message from the page hides the view and runs the onCloseWebView
 * callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class UniWebViewManager : MonoBehaviour {

	public string baseURL = "http://203.0.113.10:8010/static/ANNOUNCEMENT.html";
	UniWebView m_webView;
	bool m_bShow;

	#region Singleton
	private static UniWebViewManager m_instance = null;
	public static UniWebViewManager Ins { get { return m_instance; } }
	#endregion

	#region Callback
	public List<EventDelegate> onCloseWebView = new List<EventDelegate>();
	#endregion


	void Awake()
	{
		if(m_instance == null)
			m_instance = this;
	}

	// Use this for initialization
	void Start () {
		// Only the instance registered in Awake sets up the web view, and m_webView stays
		// unassigned on later copies.
		if (Ins != this)
			return;

		if(this.GetComponent<UniWebView>() == null)
		{
			m_webView = gameObject.AddComponent<UniWebView>();
			m_webView.InsetsForScreenOreitation+= InsetsForScreenOreitationDefault;
			m_webView.OnReceivedMessage+= OnReceived;
			m_webView.OnLoadComplete+= OnLoadComplete;
			m_webView.SetShowSpinnerWhenLoading(true);
			m_webView.OnWebViewShouldClose += OnWebViewShouldClose;
			m_webView.HideToolBar(false);
			// Nothing loads on its own. Loading starts when ShowAnnoucement sets the url.
			m_webView.loadOnStart = false;
			m_webView.backButtonEnable = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDestroy()
	{
		onCloseWebView.Clear();
		onCloseWebView = null;
	}

	void OnReceived(UniWebView webView, UniWebViewMessage message) 
	{
		m_webView.Hide();
		EventDelegate.Execute(onCloseWebView);
	}

	void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
		if (success) {
			// If HideAnnoucement ran while the page was still loading, the finished page stays
			// hidden.
			if(m_bShow)
			{
				m_webView.Show();
			}
		} else {
			Debug.Log("Something wrong in webview loading: " + errorMessage);
		}
	}

	void HandleOnEvalJavaScriptFinished(UniWebView webView, string result) {
		UniWebViewMessage message = new UniWebViewMessage(result);
		OnReceived(webView, message);
	}

	bool OnWebViewShouldClose(UniWebView webView) {
		if (webView == m_webView) {
			m_webView.Hide();
			// Returning false keeps the view alive, only hidden, so ShowAnnoucement can load it
			// again.
			return false;
		}
		return false;
	}
	
	public UniWebViewEdgeInsets InsetsForScreenOreitationDefault(UniWebView webView, UniWebViewOrientation orientation) 
	{
		if (orientation == UniWebViewOrientation.Portrait) {
			return new UniWebViewEdgeInsets(0, 0, 0, 0);
		}
		return new UniWebViewEdgeInsets(0, 0, 0, 0);
	}

	public void ShowAnnoucement()
	{
		m_bShow = true;
		m_webView.url = baseURL;
		m_webView.Load();
	}

	public void HideAnnoucement()
	{
		m_bShow = false;
		m_webView.Hide();
	}
}
