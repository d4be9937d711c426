/*
 * Serializable shake settings: start time, strength and duration.
 */
using UnityEngine;

[System.Serializable]
public class ShakeData {
	public float triggerTime;
	public float power;
	public float duration;
}
