/*
 * Moves a particle around an ellipse as the circular mover does, while pushing it outward along
 * its radius by up to m_petalHeight. The push repeats m_petalNum times per lap and is shaped by
 * m_petalStyle.
 */
using UnityEngine;

public class MoveFlower : MoveParticle2DBase
{
	private MoveSettingFlower m_setting;
	private float m_speed;
	private float m_angle;
	private Vector2 m_pivot;
	private float m_onePetalTime;
	private float m_curPetalTime;

	void OnDestroy()
	{
		m_setting = null;
	}

	public override void Init(MoveSettingBase setting, float timeFactor)
	{
		m_setting = setting as MoveSettingFlower;
		m_pivot = (Vector2)transform.localPosition;
		m_speed = MyMathf.TWO_PI / m_setting.m_roundSec;
		// An m_roundSec of 1 and an m_petalNum of 10 give 0.1 seconds per petal, or ten petals per
		// lap.
		m_onePetalTime = m_setting.m_roundSec / m_setting.m_petalNum;
		m_angle = m_setting.m_startAngle.CalcVal(timeFactor) * Mathf.Deg2Rad;
		UpdatePos(0f);
	}

	public override void UpdatePos(float factor)
	{
		m_angle += m_speed * Time.deltaTime;

		if (m_angle > MyMathf.TWO_PI)
		{
			m_angle -= MyMathf.TWO_PI;
		}

		if (m_angle < 0)
		{
			m_angle += MyMathf.TWO_PI;
		}

		Vector2 vec = m_pivot + MyMathf.CirclePoint(m_angle, m_setting.m_xScale, m_setting.m_yScale);

		Vector2 vec_diff = vec - m_pivot;
		// next is the same point moved m_petalHeight further from the pivot; a zero radius gives a
		// zero direction and no petal.
		Vector2 next = vec + vec_diff.normalized * m_setting.m_petalHeight;
		m_curPetalTime += Time.deltaTime;

		if (m_curPetalTime > m_onePetalTime)
		{
			m_curPetalTime -= m_onePetalTime;
		}

		// The fraction through the current petal, from 0 to 1, which the curve maps to how far
		// toward next the particle sits.
		float style_val = m_curPetalTime / m_onePetalTime;
		style_val = m_setting.m_petalStyle.Evaluate(style_val);
		Vector2 final = Vector2.Lerp(vec, next, style_val);

		transform.localPosition = new Vector3(final.x, final.y, 1);
	}
}
