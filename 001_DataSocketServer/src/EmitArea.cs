using UnityEngine;

/// <summary>
/// Where an emitter's particles are born: a random point of the m_size rectangle around m_center
/// (a zero size gives the centre).
/// </summary>
[System.Serializable]
public class EmitArea
{
	public Vector2 m_center;
	public Vector2 m_size;

	public Vector2 GetPoint()
	{
		return new Vector2(m_center.x + (Random.value - 0.5f) * m_size.x,
			m_center.y + (Random.value - 0.5f) * m_size.y);
	}
}
