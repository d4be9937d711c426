/*
 * Sends one command string to the server as a form-encoded POST and returns the reply body decoded
 * as UTF-8. Any failure, from connecting through reading, collapses to an empty string.
 */
using UnityEngine;
using System.Net;
using System.IO;
using System.Text;

public class NetworkCore : MonoBehaviour 
{
	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}

	/// <summary>
	/// Blocks the calling thread until the reply arrives. An empty result can mean either an empty
	/// body or any caught failure, and callers cannot tell which.
	/// </summary>
	public static string SendRequest(string a_Request)
	{
		byte[] sendData = MakePacket(a_Request);

		HttpWebRequest request = (HttpWebRequest)WebRequest.Create (GetServerURL ());
		request.Method ="POST";
		// ContentLength is declared before the stream opens, so it must equal the bytes written
		// below.
		request.ContentLength = sendData.Length;
		request.ContentType = "application/x-www-form-urlencoded";
		
		try
		{
			using (Stream request_stream = request.GetRequestStream ())
			{
				request_stream.Write (sendData, 0, sendData.Length);
			}
			
			using (WebResponse response = request.GetResponse ())
			using (StreamReader reader = new StreamReader(response.GetResponseStream (), System.Text.Encoding.UTF8))
			{
				return reader.ReadToEnd ();
			}
			
		}
		catch
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Escapes the whole command, then prefixes a single form field. For example, "a b" becomes
	/// "commandLine=a%20b".
	/// </summary>
	static byte[] MakePacket(string a_Request)
	{
		return System.Text.Encoding.UTF8.GetBytes("commandLine=" + System.Uri.EscapeDataString(a_Request));
	}

	/// <summary>
	/// Public and static, and read on every request, so a change applies to the next SendRequest
	/// call.
	/// </summary>
	public static string serverURL = "http://192.168.170.160:8080/networkHandler.php";

	static string GetServerURL()
	{
		return serverURL;
	}
}
