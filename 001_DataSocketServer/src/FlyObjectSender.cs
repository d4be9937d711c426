/*
 * Gathers every MoveFlyObject beneath this object and links each back here, so they all read
 * flyPos as their shared flight target.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyObjectSender : MonoBehaviour
{
	public List<MoveFlyObject> flyObjs;
	public Vector3 flyPos;

	void OnDestroy()
	{
		flyObjs.Clear();
		flyObjs = null;
	}

	public void FindFlyList()
	{
		MoveFlyObject[] move_fly_objs = GetComponentsInChildren<MoveFlyObject>();
		flyObjs = new List<MoveFlyObject>(move_fly_objs);
		foreach (MoveFlyObject obj in flyObjs)
		{
			obj.sender = this;
		}
	}
}
