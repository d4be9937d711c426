using UnityEngine;

/// <summary>
/// Starting values of an EffectFloat field.
/// </summary>
public class InitEFloatAttribute : PropertyAttribute
{
	public float m_const;
	public float m_min;
	public float m_max;

	public InitEFloatAttribute(float constVal, float min, float max)
	{
		m_const = constVal;
		m_min = min;
		m_max = max;
	}
}
