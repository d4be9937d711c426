/*
 * Panel that runs its retry callback once, then destroys itself; OnDestroy clears the callback.
 */
using UnityEngine;

public class UIRetry : MonoBehaviour {

	public delegate void NormalCallback();

	public NormalCallback onRetry;

	public void Retry () {
		if(onRetry != null)
			onRetry();
		Destroy(gameObject);
	}

	// unit all callback before destroy
	void OnDestroy()
	{
		onRetry = null;
	}
}
