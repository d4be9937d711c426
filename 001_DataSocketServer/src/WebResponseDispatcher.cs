/*
 * Holds raw server replies in a list and passes them, one per frame, to callbacks registered under
 * each protocol name. Start keeps the object alive across scenes and starts the one processing
 * loop, which runs until Shutdown is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ServerResponse
{
    public string Protocol { get; set; }
    public string JSONStr { get; set; }
}

public class WebResponseDispatcher : MonoBehaviour
{
    private static bool beginProcessing = false;

    private static bool shutdown = false;

    /// <summary>
    /// Each protocol name maps to one delegate; registering the same name again adds the new
    /// callback to the existing delegate.
    /// </summary>
    private static Dictionary<string, ResponseCallback> responseCallbacks = new Dictionary<string, ResponseCallback>();

    private static List<ServerResponse> responses = new List<ServerResponse>();

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        StartCoroutine(ProcessResponseByMainThread());
    }

    public static void Register(string protocolName, ResponseCallback callback)
    {
        if (responseCallbacks.ContainsKey(protocolName))
        {
            responseCallbacks[protocolName] += callback;
            Debug.Log("Warning : Protocol is already registered -> " + protocolName);
        }
        else
        {
            responseCallbacks.Add(protocolName, callback);
        }
    }

    public static void UnRegister(string protocolName, ResponseCallback callback)
    {
        if(responseCallbacks != null && responseCallbacks.ContainsKey(protocolName))
        {
            responseCallbacks[protocolName] -= callback;
            // When the last callback is removed, the entry is dropped so that GetCallback reports
            // no handler.
            if(responseCallbacks[protocolName] == null)
            {
                responseCallbacks.Remove(protocolName);
            }
        }
    }

    private static bool GetCallback(string protocolName, out  ResponseCallback callback)
    {
        return responseCallbacks.TryGetValue(protocolName, out callback);
    }

    public static void AddResponse(string protocol, string jsonStr)
    {
        // Logs the text inside each DEBUG pair and keeps only what follows the closing tag;
        // "<DEBUG>x</DEBUG>{...}" logs x and leaves "{...}".
        int beginTag = jsonStr.IndexOf("<DEBUG>");
        while (beginTag >= 0)
        {
            beginTag += "<DEBUG>".Length;
            int endTag = jsonStr.IndexOf("</DEBUG>", beginTag);

            Debug.Log(jsonStr.Substring(beginTag, endTag - beginTag));
            jsonStr = jsonStr.Substring(endTag + "</DEBUG>".Length);
            beginTag = jsonStr.IndexOf("<DEBUG>");
        }

        ServerResponse response = new ServerResponse();
		Debug.Log  (protocol);
        response.Protocol = protocol; 
        response.JSONStr = jsonStr;

        responses.Add(response);
    }

    public static void Shutdown()
    {
        shutdown = true;
    }

    public static IEnumerator ProcessResponseByMainThread()
    {
        // The static flag keeps a second Start from running another loop.
        if (beginProcessing)
            yield break;
        beginProcessing = true;

        while (!shutdown)
        {
            if (responses.Count > 0)
            {
                ResponseCallback callback = null;
                if (GetCallback(responses[0].Protocol, out callback))
                {
                    string jsonStr = responses[0].JSONStr;
                    callback(jsonStr);
                }
                // Each reply is removed after at most one callback call; a reply whose protocol
                // has no registered callback is dropped unhandled.
                responses.RemoveAt(0);
            }
            yield return null;
        }
    }
}
