using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Very basic sprite animation. Attach to a sprite and specify a common prefix such as "run" and it will cycle through them.
/// </summary>

public class Particle2DAnimation : MonoBehaviour
{
	UISprite m_sprite;

	/// <summary>
	/// Animation framerate.
	/// </summary>

	[Range(1,60)] public int m_frameRate = 30;

	/// <summary>
	/// Common prefix shared by the sprites that will be contained in this animation.
	/// Alphanumeric order determines sprite order. Only sprites from the same atlas as the current one will be used.
	/// </summary>

	public string m_prefix = "";

	/// <summary>
	/// Whether the animation will loop.
	/// </summary>

	public bool m_loop = true;

	// Cached names of the sprites
	System.Collections.Generic.List<string> m_spriteNames = new System.Collections.Generic.List<string>();

	// Delta time accumulator
	float m_delta = 0f;

	// Index of the current sprite
	int m_index = 0;

	bool m_active = true;

	void Start () { RebuildSpriteList(); }

	/// <summary>
	/// Advances at most one frame per Update, so low frame rates slow the animation instead of
	/// skipping frames.
	/// </summary>
	protected virtual void Update ()
	{
		if (!m_active || m_spriteNames.Count == 0) return;

		// RealTime keeps the animation running while the game timescale is zero.
		m_delta += RealTime.deltaTime;
		float rate = 1f / m_frameRate;
		
		if (rate < m_delta)
		{
			// Leftover time carries over so frame timing does not drift.
			m_delta = (rate > 0f) ? m_delta - rate : 0f;
			if (++m_index >= m_spriteNames.Count)
			{
				m_index = 0;
				// At the end of a non-looping run playback stops and the last frame stays shown.
				m_active = m_loop;
			}

			if (m_active)
			{
				m_sprite.spriteName = m_spriteNames[m_index] ;
			}
		}
	}

	/// <summary>
	/// Rebuild the sprite list first thing.
	/// </summary>

	public void RebuildSpriteList ()
	{
		if (m_sprite == null)
			m_sprite = GetComponent<UISprite>();
		m_spriteNames.Clear();
		
		if (m_sprite != null && m_sprite.atlas != null)
		{
			List<UISpriteData> sprites = m_sprite.atlas.spriteList;
			for (int i = 0, imax = sprites.Count; i < imax; ++i)
			{
				UISpriteData sprite = sprites[i];
				
				// An empty prefix takes every sprite in the atlas.
				if (string.IsNullOrEmpty(m_prefix) || sprite.name.StartsWith(m_prefix))
				{
					m_spriteNames.Add(sprite.name);
				}
			}
			// Ordinal sort, so frame10 comes before frame2 unless names are zero-padded.
			m_spriteNames.Sort();
			
			if (m_spriteNames.Count > 0)
			{
				m_sprite.spriteName = m_spriteNames[0];
			}
		}
	}

	/// <summary>
	/// Reset the animation to the beginning.
	/// </summary>

	public void ResetToBeginning ()
	{
		m_active = true;
		m_index = 0;

		if (m_sprite != null && m_spriteNames.Count > 0)
		{
			m_sprite.spriteName = m_spriteNames[m_index];
		}
	}
}
