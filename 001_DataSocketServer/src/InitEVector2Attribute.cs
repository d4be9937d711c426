using UnityEngine;

/// <summary>
/// Starting values of an EffectVector2 field: the 2D part of InitEVector3Attribute's directions.
/// </summary>
public class InitEVector2Attribute : PropertyAttribute
{
	public Vector2 m_const;
	public Vector2 m_min;
	public Vector2 m_max;

	public InitEVector2Attribute(InitVector constVal, InitVector min, InitVector max)
	{
		InitEVector3Attribute v3 = new InitEVector3Attribute(constVal, min, max);
		m_const = v3.m_const;
		m_min = v3.m_min;
		m_max = v3.m_max;
	}
}
