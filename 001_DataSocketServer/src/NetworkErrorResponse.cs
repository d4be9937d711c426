/*
 * Registers four handlers with WebResponseDispatcher in Start and removes the same four in
 * OnDestroy, so they are live only while this component exists. Error payloads become warning
 * popups. A multi payload is split and each part is queued back into the dispatcher. A maintenance
 * payload opens the maintenance panel. JSON parse failures are logged and dropped.
 */
using UnityEngine;
using LitJson;

public class NetworkErrorResponse : MonoBehaviour 
{
	void Start()
	{
		WebResponseDispatcher.Register("ErrorResponse", HandleErrorResponse);
		WebResponseDispatcher.Register("ErrorResponseCode", HandleErrorResponseCode);
		WebResponseDispatcher.Register("MultiResponse", HandleMultiResponse);
		WebResponseDispatcher.Register("MaintainResponse", HandleMaintainResponse);
	}
	
	/// <summary>
	/// Unregistering passes the same method groups as Start; delegates built from the same method
	/// on the same instance compare equal, so the pairs match.
	/// </summary>
	void OnDestroy()
	{
		WebResponseDispatcher.UnRegister("ErrorResponse", HandleErrorResponse);
		WebResponseDispatcher.UnRegister("ErrorResponseCode", HandleErrorResponseCode);
		WebResponseDispatcher.UnRegister("MultiResponse", HandleMultiResponse);
		WebResponseDispatcher.UnRegister("MaintainResponse", HandleMaintainResponse);
	}
	
	/// <summary>
	/// Shows the server's code together with its own message text.
	/// </summary>
	void HandleErrorResponse(string jsonString)
	{
		try
		{
			ErrorResponse res = JsonConverter.ToObject<ErrorResponse>(jsonString);
			if (res!=null)
			{
				WarningSystem.Instance.ShowWarningMessage(res.code.ToString(), res.msg);
			}
		}
		catch (JsonException e)
	    {
			Debug.Log (e.Message);
		}
	}


	/// <summary>
	/// Unlike HandleErrorResponse, ignores the server message and passes text categories plus the
	/// code, so the displayed text is looked up from the code.
	/// </summary>
	void HandleErrorResponseCode(string jsonString)
	{
		try
		{
			ErrorResponse res = JsonConverter.ToObject<ErrorResponse>(jsonString);
			if (res!=null)
			{
				WarningSystem.Instance.ShowWarningMessage (TextCategory.SystemMsg, "ERROR", TextCategory.ErrorCode, res.code.ToString());
			}
		}
		catch (JsonException e)
		{
			Debug.Log (e.Message);
		}
	}
	
	void HandleMultiResponse(string jsonString)
	{
		try
		{
			MultiResponse res = JsonConverter.ToObject<MultiResponse>(jsonString);
			if (res!=null)
			{
				// Walks both lists in step and stops at the shorter one. With 3 protocols and 2
				// JSON strings, only the first 2 pairs are queued.
				for (int i=0, j=0; i<res.Protocols.Count && j<res.JSONStrs.Count; ++i, ++j)
				{
					WebResponseDispatcher.AddResponse(res.Protocols[i], res.JSONStrs[j]);
				}
			}
		}
		catch (JsonException e)
		{
			Debug.Log (e.Message);
		}
	}

	/// <summary>
	/// The payload is not read at all.
	/// </summary>
	void HandleMaintainResponse(string jsonString)
	{
		UnityWebRequest.Instance.ShowMaintainPanel();
	}
}
