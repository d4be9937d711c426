/*
 * Gives an EffectColor field its starting constant, minimum and maximum colours, each picked as
 * white or black by an InitColor value.
 */
using UnityEngine;

/// <summary>
/// Starting values of an EffectColor field.
/// </summary>
public class InitEColorAttribute : PropertyAttribute
{
	public Color m_const;
	public Color m_min;
	public Color m_max;

	public InitEColorAttribute(InitColor constVal, InitColor min, InitColor max)
	{
		m_const = EnumToColor(constVal);
		m_min = EnumToColor(min);
		m_max = EnumToColor(max);
	}

	private Color EnumToColor(InitColor ec)
	{
		// Any InitColor other than WHITE becomes black.
		return ec == InitColor.WHITE ? Color.white : Color.black;
	}
}
