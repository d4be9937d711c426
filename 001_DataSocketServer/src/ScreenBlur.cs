/*
 * Blurs the main camera, with the blur size scaled by the fade factor, and turns the blur off when
 * the effect ends.
 */
using UnityEngine;

public class ScreenBlur : ScreenEffectBase {
	private Blur m_blur;
	[Range(0, 10)]
	public float m_blurSize = 3.0f;
	[Range(1, 4)]
	public int m_blurIteration = 2;

	// Use this for initialization
	private void Start () 
	{
		// This needs an object tagged MainCamera that carries a Blur component.
		m_blur = this.CheckCameraCompoent<Blur>("MainCamera");
		m_blur.blurIterations = m_blurIteration;
	}
	
	protected override void Fade(float factor)
	{
		if (!m_blur.enabled)
		{
			m_blur.enabled = true;
		}
		m_blur.blurSize = m_blurSize * factor;
	}
	protected override void Finish()
	{
		m_blur.enabled = false;
		m_blur = null;
	}
}
