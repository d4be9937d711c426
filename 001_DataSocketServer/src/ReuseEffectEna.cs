/*
 * Replays the effect each time the object is enabled.
 */
using UnityEngine;

public class ReuseEffectEna : ReuseEffect {

	public void OnEnable()
	{
		Replay();
	}
}
