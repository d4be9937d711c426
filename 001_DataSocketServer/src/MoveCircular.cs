/*
 * Moves a particle around an ellipse centred on its spawn position, advancing the angle by frame
 * time rather than by the life fraction it is given.
 */
using UnityEngine;

public class MoveCircular : MoveParticle2DBase
{
	private MoveSettingCircle m_setting;
	private float m_speed;
	private float m_angle;
	private Vector2 m_pivot;

	void OnDestroy()
	{
		m_setting = null;
	}

	public override void Init(MoveSettingBase setting, float timeFactor)
	{
		m_setting = setting as MoveSettingCircle;
		// Radians per second: an m_roundSec of 2 gives pi per second, and the int value of
		// m_direction scales it, so its sign sets the turning direction.
		m_speed = MyMathf.TWO_PI / m_setting.m_roundSec * (int)m_setting.m_direction;
		// The start angle in degrees is converted to radians.
		m_angle = m_setting.m_startAngle.CalcVal(timeFactor) * Mathf.Deg2Rad;
		m_pivot = (Vector2)transform.localPosition;
		// Places the particle at once; this call also advances the angle by one frame's step.
		UpdatePos(0f);
	}

	public override void UpdatePos(float factor)
	{
		m_angle += m_speed * Time.deltaTime;

		// A single add or subtract keeps the angle within 0 to 2 pi as long as one frame's step is
		// under a full turn.
		if (m_angle > MyMathf.TWO_PI)
		{
			m_angle -= MyMathf.TWO_PI;
		}

		if (m_angle < 0)
		{
			m_angle += MyMathf.TWO_PI;
		}

		Vector2 vec = m_pivot + MyMathf.CirclePoint(m_angle, m_setting.m_xScale, m_setting.m_yScale);
		transform.localPosition = new Vector3(vec.x, vec.y, 1);
	}
}
