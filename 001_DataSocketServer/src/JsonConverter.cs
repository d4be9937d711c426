/*
 * Thin wrappers over LitJson, plus GetProtocolName, which reads the top-level "protocol" field as
 * text. It returns an empty string when the JSON fails to parse (after logging) or the key is
 * missing.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class JsonConverter
{
	public static string ToJson<T>(T obj)
	{
		return JsonMapper.ToJson(obj);
	}

	public static T ToObject<T>(string jsonString)
	{
		return JsonMapper.ToObject<T>(jsonString);
	}

	public static string GetProtocolName(string jsonString)
	{
		try
		{
			JsonData data = JsonMapper.ToObject(jsonString);
			return data["protocol"].ToString();
		}
		catch (JsonException e)
		{
			Debug.Log("Exception : " + e.Message);
			return string.Empty;
		}
		catch (KeyNotFoundException)
		{
			return string.Empty;
		}
	}
}
