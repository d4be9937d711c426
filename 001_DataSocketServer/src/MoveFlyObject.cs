/*
 * Flies a particle in world space along a cubic Bezier from where it was spawned to the flyPos of
 * its FlyObjectSender. The target is re-read every frame and on enable, so a moving target is
 * followed.
 */
using UnityEngine;

/// <summary>
/// 执行特效飞行
/// </summary>
public class MoveFlyObject : MoveParticle2DBase
{
	public FlyObjectSender sender;
	private MoveSettingBezierCurve m_setting;
	private Vector3 toWorldPos;

	//从出生到运动到目标点的过程中参考的点(世界坐标)
	private Vector3 m_to;			//from(父容器) to(自身)
	private Vector3 m_from;
	private Vector3 m_refPoint0;
	private Vector3 m_refPoint1;

	void OnDestroy()
	{
		sender = null;
		m_setting = null;
	}

	void OnEnable()
	{
		CheckToPos();
	}

	void MakeRef()
	{
		Vector2 vec = m_setting.Ref0;
		// Control points are converted from this object's local space, so re-running MakeRef while
		// it moves shifts them along with it.
		m_refPoint0 = transform.TransformPoint(new Vector3(vec.x, vec.y, 1));

		vec = m_setting.Ref1;
		m_refPoint1 = transform.TransformPoint(new Vector3(vec.x, vec.y, 1));
	}

	public override void Init(MoveSettingBase setting, float timeFactor)
	{
		m_setting = setting as MoveSettingBezierCurve;
		m_from = transform.position;
		// Stays the world origin until CheckToPos finds a sender.
		m_to = Vector3.zero;
		MakeRef();
	}

	/// <summary>
	/// factor为该fo出生到自毁的百分比
	/// </summary>
	/// <param name="factor"></param>
	public override void UpdatePos(float factor)
	{
		CheckToPos();
		factor = m_setting.m_speedCurve.Evaluate(factor);

		if (m_setting.m_blur)
		{
			MakeRef();
		}

		transform.position = Utility.BezierCurve3(m_from, m_to, m_refPoint0, m_refPoint1, factor);
	}

	void CheckToPos()
	{
		// Without a sender the previous target is kept.
		if (sender == null) return;

		if (sender.flyPos != m_to)
		{
			m_to = sender.flyPos;
		}
	}
}
