/*
 * Click handler that deactivates every child of its parent, itself included.
 */
using UnityEngine;

public class MsgboxButton : MonoBehaviour 
{
	void Start () 
	{

	
	}
	
	void Update () 
	{
	
	}
	
	public void OnClick() 
	{

		NGUITools.SetActiveChildren(transform.parent.gameObject, false);
	}
}
