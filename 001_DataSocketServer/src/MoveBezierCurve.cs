/*
 * Moves a particle in local space along a cubic Bezier from its spawn position to the setting's
 * m_to, with the speed curve remapping the life fraction before sampling.
 */
using UnityEngine;

public class MoveBezierCurve : MoveParticle2DBase
{
	private MoveSettingBezierCurve m_setting;
	private Vector3 m_from;
	private Vector3 m_refPoint0;
	private Vector3 m_refPoint1;

	void OnDestroy()
	{
		m_setting = null;
	}

	void MakeRef()
	{
		Vector2 vec = m_setting.Ref0;
		// Control points sit at z = 1, the same depth the other move components write.
		m_refPoint0 = new Vector3(vec.x, vec.y, 1);

		vec = m_setting.Ref1;
		m_refPoint1 = new Vector3(vec.x, vec.y, 1);
	}

	public override void Init(MoveSettingBase setting, float timeFactor)
	{
		m_setting = setting as MoveSettingBezierCurve;
		m_from = transform.localPosition;
		MakeRef();
	}

	public override void UpdatePos(float factor)
	{
		factor = m_setting.m_speedCurve.Evaluate(factor);

		if (m_setting.m_blur)
		{
			// With m_blur the control points are re-read every frame, so any change in what Ref0
			// and Ref1 return bends the path mid-flight.
			MakeRef();
		}

		Vector3 val = Utility.BezierCurve3(m_from, m_setting.m_to, m_refPoint0, m_refPoint1, factor);
		transform.localPosition = val;
	}
}
