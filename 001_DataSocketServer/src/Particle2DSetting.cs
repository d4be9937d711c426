/*
 * Serializable per-particle settings that Particle2D samples in Born and applies on each Update.
 * Each m_advance flag lets its curve or gradient reshape the 0 to 1 life fraction. The move fields
 * hold one block per move type, and only the block matching m_moveType is used.
 */
using UnityEngine;

[System.Serializable]
public class MotionItemBase<T>
{
	[Range(0f, 1f)]
	public float m_percent;
	public T m_value;
}

[System.Serializable]
public class Particle2DScale : MotionItemBase<float>
{

}

[System.Serializable]
public class Particle2DSetting
{
	// life
	[InitEFloatAttribute(5f, 1f, 5f)]
	public EffectFloat m_lifeTime;

	// wind (per sec pixes)
	[InitEVector2Attribute(InitVector.ZERO, InitVector.ZERO, InitVector.UP)]
	public EffectVector2 m_startWind;
	public bool m_advanceWind;
	/// <summary>
	/// Scales the wind speed, not the drift, which keeps building up.
	/// </summary>
	public AnimationCurve m_windCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

	// size
	[InitEVector2Attribute(InitVector.ONE, InitVector.ZERO, InitVector.ONE)]
	public EffectVector2 m_startSize;
	/// <summary>
	/// The size reached when the life fraction, after the optional curve, is 1.
	/// </summary>
	[InitEVector2Attribute(InitVector.ONE, InitVector.ZERO, InitVector.LARGE_ONE)]
	public EffectVector2 m_maxSize;
	public bool m_advanceSize;
	public AnimationCurve m_sizeCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

	// rotation
	[InitEVector3Attribute(InitVector.ZERO, InitVector.ZERO, InitVector.ZERO)]
	public EffectVector3 m_startRotation;	// euler angles
	[InitEVector3Attribute(InitVector.ZERO, InitVector.ZERO, InitVector.ZERO)]
	public EffectVector3 m_endRotation;
	public bool m_advanceRotation;
	public AnimationCurve m_rotationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	/// <summary>
	/// When set, the particle turns continuously at m_rotationSpeed, and m_endRotation and the
	/// rotation curve are ignored after Born.
	/// </summary>
	public bool m_foreverRotation;
	[InitEVector3Attribute(InitVector.ZERO, InitVector.ZERO, InitVector.ZERO)]
	public EffectVector3 m_rotationSpeed;	// per sec rot

	// color
	[InitEColorAttribute(InitColor.WHITE, InitColor.WHITE, InitColor.BLACK)]
	public EffectColor m_startColor;
	public bool m_advanceColor;
	public Gradient m_addColor;

	// move
	public MoveType m_moveType;
	public MoveSettingRegular m_moveRegular;
	/// <summary>
	/// Used by both the CIRCLE and EIGHT move types.
	/// </summary>
	public MoveSettingCircle m_moveCircle;
	public MoveSettingFlower m_moveFlower;
	/// <summary>
	/// Used by both the BEZIER_CURVE and FLY_OBJECT move types.
	/// </summary>
	public MoveSettingBezierCurve m_moveBezier;
}
