/*
 * Serializable settings for the particle move components; Particle2D passes only the block
 * matching its move type into that component's Init.
 */
using UnityEngine;

[System.Serializable]
public class MoveSettingBase
{
}

[System.Serializable]
public class MoveSettingRegular : MoveSettingBase
{
	[InitEFloatAttribute(100f, 100f, 500f)]
	public EffectFloat m_startSpeed;
	public bool m_advanceSpeed;
	/// <summary>
	/// When false, MoveRegular ignores m_velocity and aims the particle away from the parent's
	/// origin.
	/// </summary>
	public bool m_forceVelocity;
	[InitEVector2Attribute(InitVector.ZERO, InitVector.ZERO, InitVector.UP)]
	public EffectVector2 m_velocity;
	/// <summary>
	/// The default linear curve from (0, 0) to (1, 1) leaves the life fraction unchanged.
	/// </summary>
	public AnimationCurve m_speedCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
}

[System.Serializable]
public class MoveSettingCircle : MoveSettingBase
{
	[InitEFloatAttribute(360, 0, 360)]
	public EffectFloat m_startAngle;
	public float m_xScale = 100;
	public float m_yScale = 100;
	public float m_roundSec = 1;
	/// <summary>
	/// MoveCircular and MoveEight multiply their speed by the int value of this enum.
	/// </summary>
	public CircleDirection m_direction = CircleDirection.CLOCKWISE;
}

/// <summary>
/// Inherits start angle, scales and lap time from the circle settings, which MoveFlower reads
/// alongside the petal fields.
/// </summary>
[System.Serializable]
public class MoveSettingFlower : MoveSettingCircle
{
	public float m_petalHeight = 50;
	public int m_petalNum = 10;
	public AnimationCurve m_petalStyle = AnimationCurve.Linear(0f, 0f, 1f, 1f);
}

[System.Serializable]
public class MoveSettingBezierCurve : MoveSettingBase
{
	[InitEVector2Attribute(InitVector.ZERO, InitVector.ZERO, InitVector.UP)]
	public EffectVector2 m_ref0;
	[InitEVector2Attribute(InitVector.ZERO, InitVector.ZERO, InitVector.UP)]
	public EffectVector2 m_ref1;
	/// <summary>
	/// End point in local space for MoveBezierCurve; MoveFlyObject takes its end point from its
	/// sender instead.
	/// </summary>
	public Vector2 m_to = new Vector2(100, 100);
	public bool m_blur;
	public AnimationCurve m_speedCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

	public Vector2 Ref0
	{
		// Each read calls CalcVal with 0, so a blurred Bezier mover reads these again every frame.
		get
		{
			return m_ref0.CalcVal(0);
		}
	}

	public Vector2 Ref1
	{
		get
		{
			return m_ref1.CalcVal(0);
		}
	}
}
