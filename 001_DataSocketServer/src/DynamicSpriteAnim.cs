using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Effect part that shows m_spriteNames one after another on the sprite, m_frameRate a second,
/// starting again on Replay; a run that does not loop ends on its last frame and reports finished.
/// </summary>
public class DynamicSpriteAnim : ReplayMono
{
	public UISprite m_sprite;
	public List<string> m_spriteNames = new List<string>();
	[Range(1, 60)] public int m_frameRate = 30;
	public bool m_loop;

	float m_delta;
	int m_index;
	bool m_active;

	void Start()
	{
		Replay();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_sprite = null;
	}

	public override void Replay()
	{
		m_delta = 0f;
		m_index = 0;
		m_active = m_spriteNames.Count > 0;
		if (m_active)
		{
			m_sprite.spriteName = m_spriteNames[0];
		}
	}

	void Update()
	{
		if (!m_active) return;

		m_delta += Time.deltaTime;
		float rate = 1f / m_frameRate;
		if (m_delta < rate) return;

		m_delta -= rate;
		if (++m_index >= m_spriteNames.Count)
		{
			if (!m_loop)
			{
				m_active = false;
				if (onFinished != null) onFinished();
				return;
			}
			m_index = 0;
		}
		m_sprite.spriteName = m_spriteNames[m_index];
	}
}
