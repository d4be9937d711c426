using UnityEngine;

public class UILoading : MonoBehaviour {

	// minimum interval second for ticking
	public float m_intervalSecMin = 0.33f;

	// maximum interval second for ticking
	public float m_intervalSecMax = 0.66f;

	// the loading icon sprite pointer for displaying
	public UISprite m_sprite;

	// index for loading images
	private int m_idx = 0;

	// the gaping sec for next icon ticking
	private float m_intervalSec = 0;

	// the timestamp for last updating
	private float m_lastUpdate = 0;

	void Update()
	{
		// For displaying pretty loading icon, tick the icons

		if(Time.time - m_lastUpdate >= m_intervalSec)
        {
			// The index cycles 0 to 5, so the sprite names run "5" to "10". The first tick shows
			// "6".
			m_idx = ( m_idx + 1 ) % 6;
			m_sprite.spriteName = (m_idx+5).ToString();
			// m_intervalSec starts at 0, so the first Update ticks at once.
			m_intervalSec = Random.Range (m_intervalSecMin, m_intervalSecMax);
			m_lastUpdate = Time.time;
		}
	}
}
