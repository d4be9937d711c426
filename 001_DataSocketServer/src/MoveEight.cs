/*
 * Traces a figure eight made of two stacked elliptical loops that meet at the spawn position,
 * switching loops each time the angle wraps, so one full eight takes m_roundSec.
 */
using UnityEngine;

public class MoveEight : MoveParticle2DBase
{
	private MoveSettingCircle m_setting;
	private Vector2 m_pivot;
	private Vector2 m_pivotOffset;
	private float m_angle;
	private float m_speed;
	private bool m_invert;

	void OnDestroy()
	{
		m_setting = null;
	}

	public override void Init(MoveSettingBase setting, float timeFactor)
	{
		m_setting = setting as MoveSettingCircle;
		m_pivot = (Vector2)transform.localPosition;
		m_pivotOffset = (Vector2)(Vector3.up * 2 * m_setting.m_yScale);
		// Twice the circle rate, because each loop is one full turn of the angle and the eight
		// needs two.
		m_speed = MyMathf.TWO_PI / m_setting.m_roundSec * 2;
		m_angle = m_setting.m_startAngle.CalcVal(timeFactor) * Mathf.Deg2Rad;
		m_invert = false;
		UpdatePos(0f);
	}

	public override void UpdatePos(float factor)
	{
		m_angle += m_speed * Time.deltaTime;

		if (m_angle > MyMathf.TWO_PI)
		{
			// The wrap happens at angle 0, where both loops pass through the pivot, so switching
			// loops here keeps the path continuous.
			m_invert = !m_invert;
			m_angle -= MyMathf.TWO_PI;
		}

		if (m_angle < 0)
		{
			m_angle += MyMathf.TWO_PI;
		}

		// With m_yScale 100 the normal loop is centred 100 below the pivot, and the inverted loop,
		// whose cosine is negated, is centred 100 above; at angle 0 both give y equal to the
		// pivot's.
		Vector2 pointToPivot = m_pivot + (m_invert ? m_pivotOffset : Vector2.zero);
		pointToPivot.x += Mathf.Sin(m_angle) * m_setting.m_xScale;
		pointToPivot.y += Mathf.Cos(m_angle) * (m_invert ? -1 : 1) * m_setting.m_yScale;
		pointToPivot.y -= m_pivotOffset.y / 2;

		// Negating both offsets from the pivot turns the figure about its crossing point, which
		// reverses the direction of travel while keeping the figure in place.
		pointToPivot.x = m_pivot.x + (pointToPivot.x - m_pivot.x) * (int)m_setting.m_direction;
		pointToPivot.y = m_pivot.y + (pointToPivot.y - m_pivot.y) * (int)m_setting.m_direction;

		transform.localPosition = new Vector3(pointToPivot.x, pointToPivot.y, 1);
	}
}
