using UnityEngine;

/// <summary>
/// Starting values of an EffectVector2 field.
/// </summary>
public class InitEVector2Attribute : PropertyAttribute
{
	public Vector2 m_const;
	public Vector2 m_min;
	public Vector2 m_max;

	public InitEVector2Attribute(InitVector constVal, InitVector min, InitVector max)
	{
		m_const = EnumToVector2(constVal);
		m_min = EnumToVector2(min);
		m_max = EnumToVector2(max);
	}

	/// <summary>
	/// Taken from the 3D directions; FORWARD and BACKWARD have no 2D part and give zero.
	/// </summary>
	private Vector2 EnumToVector2(InitVector ev)
	{
		switch (ev)
		{
			case InitVector.DOWN: return Vector3.down;
			case InitVector.LARGE_ONE: return Vector3.one * 5;
			case InitVector.LEFT: return Vector3.left;
			case InitVector.ONE: return Vector3.one;
			case InitVector.RIGHT: return Vector3.right;
			case InitVector.UP: return Vector3.up;
		}

		return Vector3.zero;
	}
}
