/*
 * Holds the parsed Facebook app-request result: request and recipient ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class FBFeedResponse
{
	public string request;
	public List<string> to;

	public FBFeedResponse()
	{

	}
}
