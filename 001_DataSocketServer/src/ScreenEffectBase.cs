/*
 * Runs a timed screen effect. Each frame adds to the elapsed time, limits it to m_lifeTime, passes
 * the fraction through the fade curve and hands the result to Fade. Once the lifetime is reached,
 * it calls Finish and destroys the object.
 */
using UnityEngine;

public abstract class ScreenEffectBase : MonoBehaviour
{
	private float m_logTime;
	private float m_factor;
	[Range(0.1f, 10)]
	public float m_lifeTime = 3;
	public AnimationCurve m_fadeCurve = AnimationCurve.Linear(0, 0, 1, 1);

	private void OnDestroy()
	{
		m_fadeCurve = null;
	}

	protected abstract void Fade(float factor);
	
	protected virtual void Finish()
	{
		
	}
	
	protected TType CheckCameraCompoent<TType>(string cameraTag) where TType : Component
	{
		var camera = GameObject.FindWithTag(cameraTag);
		return camera.GetComponent<TType>();
	}
	
	private void Die()
	{
		Finish();
		Destroy(gameObject);
	}
	// Update is called once per frame
	private void Update () 
	{
		m_logTime += Time.deltaTime;
		// The clamp makes the equality test below reachable: with a lifetime of 3, a total of 3.02
		// becomes 3, the factor becomes 1, and the object dies.
		m_logTime = Mathf.Min(m_logTime, m_lifeTime);
		m_factor = m_logTime / m_lifeTime;
		if (m_fadeCurve != null)
		{
			m_factor = m_fadeCurve.Evaluate(m_factor);
		}
		
		Fade(m_factor);
		
		if (m_logTime == m_lifeTime)
		{
			Die();
		}
		
	}
}
