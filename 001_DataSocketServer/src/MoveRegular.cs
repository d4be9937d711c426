/*
 * Moves a particle in a straight line at a sampled start speed, which a curve can optionally scale
 * over its life.
 */
using UnityEngine;

public class MoveRegular : MoveParticle2DBase
{
	private float m_startSpeed;
	private Vector2 m_velocity;
	private Vector2 m_logPos;
	private MoveSettingRegular m_setting;

	void OnDestroy()
	{
		m_setting = null;
	}

	public override void Init(MoveSettingBase setting, float timeFactor)
	{
		m_setting = setting as MoveSettingRegular;
		m_startSpeed = m_setting.m_startSpeed.CalcVal(timeFactor);
		Vector2 current = (Vector2)transform.localPosition;

		if (m_setting.m_forceVelocity)
		{
			m_velocity = m_setting.m_velocity.CalcVal(timeFactor);
		}
		else
		{
			// Without a forced velocity the direction points away from the parent's origin: a
			// particle spawned at (3, 4) moves along (0.6, 0.8), and one at the origin gets a zero
			// direction and stays put.
			m_velocity = current.normalized;
		}

		m_logPos = current;
	}

	public override void UpdatePos(float factor)
	{
		float speed = m_startSpeed;

		if (m_setting.m_advanceSpeed)
		{
			speed = m_startSpeed * m_setting.m_speedCurve.Evaluate(factor);
		}

		// Position is kept in m_logPos and rewritten every frame, so offsets that other code adds
		// to localPosition, such as wind, do not build up here.
		m_logPos += m_velocity * speed * Time.deltaTime;
		transform.localPosition = new Vector3(m_logPos.x, m_logPos.y, 1);
	}
}
