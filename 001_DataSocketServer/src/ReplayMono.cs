using UnityEngine;

/// <summary>
/// A part of an effect that can play again; onFinished is called when it has played.
/// </summary>
public abstract class ReplayMono : MonoBehaviour
{
	public NormallCallback onFinished;

	public abstract void Replay();

	protected virtual void OnDestroy()
	{
		onFinished = null;
	}
}
