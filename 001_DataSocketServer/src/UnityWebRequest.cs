/*
 * Sends game protocol calls to the server one at a time, in the order they were posted. Post
 * serializes an object, names the call after the object's type and queues it. A single
 * ProcessQueue coroutine sends the request at the head of the queue, waits up to 20 seconds and
 * then acts on the result. A good reply goes to WebResponseDispatcher under the PROTOCOL header,
 * and the request is then dequeued. On a timeout or an error, a retry dialog blocks the loop until
 * the user confirms. After five retries, or when the server is under maintenance, the only choice
 * left is to quit the application.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// One queued call; Protocol holds the posted object's type name and is sent as the "protocol" form
/// field.
/// </summary>
public class Request
{
    public float RequestTime { get; set; }
    
    // The Protocol name, must equals to DataFormat class name
    public string Protocol { get; set; }
    
    // Serialized DataExchange class
    public string JsonStr { get; set; }
    
    // Should show loading panel when start request
    public bool ShowLoading { get; set; }
}


public class UnityWebRequest : MonoBehaviour
{
    private const int REQUEST_MAX_POST_TIME_SECONDS = 20;

    private const string HALT_LOADING_PANEL_NAME = "haltLoadingPanel";

    /// <summary>
    /// Only the first instance to run Awake is stored; later instances leave it unchanged.
    /// </summary>
    public static UnityWebRequest Instance = null;

    public Transform m_prefab_loading;

    public UIRetry m_prefab_retry;

    public Transform m_prefab_HaltLoading;

    /// <summary>
    /// Keeps a second ProcessQueue coroutine from running the loop at the same time.
    /// </summary>
    private bool queueIsProcessing = false;

    /// <summary>
    /// ShowRetryPanel sets this and DoRetry clears it when the user confirms; ProcessQueue polls it
    /// every frame.
    /// </summary>
    private bool m_waitingRetry = false;

    /// <summary>
    /// Counts the retry dialogs shown since the last successful request; a success or Restart
    /// resets it.
    /// </summary>
    private int m_retryCount = 0;

    private Transform m_loadingIns;

    public UIWarningMsg m_retry_msg;

    public UIWarningMsg m_retry_fail_msg;

    public UIWarningMsg m_maintain_msg;

    private bool m_IsHalt = false;

    private Queue<Request> requestQueue = new Queue<Request>();

    /// <summary>
    /// Sent with every request; it holds a Cookie entry once a SET-COOKIE reply has arrived, plus a
    /// TimeStamp that is replaced on each send.
    /// </summary>
    private Dictionary<string, string> networkHeaders = new Dictionary<string, string>();

    private string sessionID = string.Empty;
    private string cookie = string.Empty;

    void Awake()
    {       
        if (Instance != null)
            return;

        Instance = this;
    }

    public void Post<T>( T obj, bool a_bShowLoading = true )
    {
        Request request = new Request();
        request.RequestTime = Time.time;
        
        request.Protocol = obj.GetType().Name;
        request.JsonStr = JsonConverter.ToJson<T>(obj);
        
        request.ShowLoading = a_bShowLoading;
        requestQueue.Enqueue(request);
		Debug.Log("Post "+request.Protocol);
        // The head request stays queued until its reply is handled, so a count above one means
        // ProcessQueue is already running and will reach this request.
        if (requestQueue.Count == 1)
        {
            StartCoroutine(ProcessQueue());
        }
        else
        {
            Debug.Log("requestQueue multi time");
        }
    }

    public string Cookie
    {
        get { return cookie; }
    }

    public string SessionID
    {
        set { sessionID = value; }
    }

    public string baseURL = "http://game-server.example:8010/route/";

    /// <summary>
    /// Callback for the failure and maintenance dialogs: it drops all pending requests, then quits.
    /// </summary>
    private void Restart()
    {
        queueIsProcessing = false;
        m_retryCount = 0;
        requestQueue.Clear();
        Application.Quit();
    }

    private WWW CreateWWWRequest(Request request)
    {
        WWWForm wf = new WWWForm();
        wf.headers["Content-Type"] = "application/x-www-form-urlencoded;charset=utf-8";
        wf.AddField("protocol", request.Protocol);
        wf.AddField("json", request.JsonStr);
        if (sessionID.Length > 0)
        {
            wf.AddField("sessionID", sessionID);
        }

        // Removing the key first keeps Add from throwing on a duplicate key; the value is the
        // current DateTime tick count.
        networkHeaders.Remove("TimeStamp");
        networkHeaders.Add("TimeStamp", System.DateTime.Now.Ticks.ToString());
        WWW www = new WWW(baseURL, wf.data, networkHeaders);

        return www;
    }

    private IEnumerator ProcessQueue()
    {
        if (queueIsProcessing)
        {
            yield break;
        }
        queueIsProcessing = true;
        while (requestQueue.Count > 0)
        {
            // Peek rather than Dequeue, so a retry resends this same request.
            Request request = requestQueue.Peek();
			float postTime = Time.time;
            WWW www = CreateWWWRequest(request);
            bool timeout = false;

            if(request.ShowLoading)
            {
                ShowLoading();
            }

            while(!www.isDone)
			{
				// The timeout is measured from the start of this attempt, not from RequestTime, so
				// each retry gets a fresh 20 seconds.
				if(Time.time - postTime > REQUEST_MAX_POST_TIME_SECONDS)
				{
					timeout = true;
					Debug.Log("Time : " + Time.time.ToString());
					break;
				}
				yield return null;
			}

			// Because the request is not dequeued after a timeout, the outer loop resends it once
			// the user confirms the retry.
			if(timeout)
			{
				ShowRetryPanel();
				while(m_waitingRetry)
				{
					yield return null;
				}
			}
			else
			{
	            // A reply with no error but no PROTOCOL header is not dispatched, yet it still
	            // falls through and is dequeued below.
	            if (string.IsNullOrEmpty(www.error) && www.responseHeaders.ContainsKey("PROTOCOL"))
	            {
	                // Handle cookie session.
					if(www.responseHeaders.ContainsKey("SET-COOKIE"))
					{				
		                // Keeps only the part before the first ';', so "id=abc; Path=/" becomes
		                // "id=abc"; clearing the headers leaves Cookie as the only entry until the
		                // next TimeStamp is added.
		                cookie = www.responseHeaders["SET-COOKIE"].Split(new char[] { ';' })[0];
		                networkHeaders.Clear();
		                networkHeaders.Add("Cookie", cookie);
					}

                    WebResponseDispatcher.AddResponse(www.responseHeaders["PROTOCOL"], www.text);
                }
                else if (!string.IsNullOrEmpty(www.error))
                {
					// Error text containing "406" means maintenance; the coroutine ends here with
					// the request still queued, and the dialog's Restart clears the queue.
					if(www.error.Contains("406"))
					{
						// server under maintenance
						ShowMaintainPanel();
						yield break;
					}
					ShowRetryPanel();
					while(m_waitingRetry)
					{
						yield return null;
					}
					// Goes back to resend the head request; nothing was dequeued.
					continue;
                }

                Debug.Log("Request finished : " + www.text);
                requestQueue.Dequeue();
                m_retryCount = 0;
			}
        }
        // The loading panel is hidden only after the whole queue has drained.
        HideLoading();
        queueIsProcessing = false;
    }

    /// <summary>
    /// Puts a single halt panel under "UI Root", first destroying any object with the same name;
    /// m_IsHalt is set even if no root is found.
    /// </summary>
    public void StartHaltForConnection()
    {
        if (!m_IsHalt && m_prefab_HaltLoading != null)
        {
            GameObject root = GameObject.Find("UI Root");
            if (root != null)
            {
                GameObject oldPanel = GameObject.Find(HALT_LOADING_PANEL_NAME);
                if (oldPanel)
                {
                    Destroy(oldPanel);
                }
                Transform panel = Instantiate(m_prefab_HaltLoading) as Transform;
                panel.name = HALT_LOADING_PANEL_NAME;
                panel.parent = root.transform;
                panel.localPosition = new Vector3(0f, 0f, 0f);
                panel.localScale = new Vector3(1f, 1f, 1f);
            }
            m_IsHalt = true;
        }
    }

    public void EndHaltForConnection()
    {
        GameObject panel = GameObject.Find(HALT_LOADING_PANEL_NAME);
        // The panel is destroyed only while a halt is active.
        if (m_IsHalt)
        {
            if (panel != null)
            {
                Destroy(panel);
            }
            m_IsHalt = false;
        }
    }

    public bool IsHaltOrLoading()
    {
        // Also true while any object named "net_loading_panel" exists.
        return m_IsHalt || GameObject.Find("net_loading_panel") != null;
    }

    private void DoRetry()
    {
        m_waitingRetry = false;
    }

    private void ShowRetryPanel()
    {
        m_waitingRetry = true;
        if (IntervalCamera.Instance != null && IntervalCamera.Instance.isActiveAndEnabled)
        {
            IntervalCamera.Instance.SetEnable(false, false);
        }
        // With the count starting at 0, five retry dialogs are shown; on the sixth failure the
        // dialog offers only Restart.
        if (m_retryCount >= 5)
        {
            WarningSystem.Instance.ShowWarningMessageRetry(m_retry_fail_msg, new MessageResponse(Restart));
            return;
        }
        m_retryCount++;
        WarningSystem.Instance.ShowWarningMessageRetry(m_retry_msg, new MessageResponse(DoRetry));
    }

    public void ShowMaintainPanel()
    {
        WarningSystem.Instance.ShowWarningMessage(m_maintain_msg, new MessageResponse(Restart));
    }

    private void ShowLoading()
    {
        Handheld.StartActivityIndicator();
        // An existing loading instance is reactivated rather than created again.
        if (m_loadingIns != null)
        {
            m_loadingIns.gameObject.SetActive(true);
            return;
        }
        if (m_prefab_loading)
        {
            GameObject root = GameObject.Find("UI Root");
            if (root)
            {
                m_loadingIns = Instantiate(m_prefab_loading) as Transform;
                m_loadingIns.parent = root.transform;
                m_loadingIns.localPosition = Vector3.zero;
                m_loadingIns.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// The instance is destroyed, not hidden, so the next ShowLoading creates a new one.
    /// </summary>
    private void HideLoading()
    {
        Handheld.StopActivityIndicator();
        if (m_loadingIns)
        {
            Destroy(m_loadingIns.gameObject);
            m_loadingIns = null;
        }
    }
}
