using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Effect part that shakes the battle field: each shake starts triggerTime seconds after the play
/// and moves the field up to power units each way for duration seconds. When all are over the
/// field is back in place and the part reports finished.
/// </summary>
public class ShakeBattleField : ReplayMono
{
	public Transform m_field;
	public List<ShakeData> m_shakes = new List<ShakeData>();

	Vector3 m_oriPos;
	float m_time;
	bool m_run;

	void Start()
	{
		Replay();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_field = null;
	}

	public override void Replay()
	{
		if (!m_run)
		{
			m_oriPos = m_field.localPosition;
		}
		m_time = 0f;
		m_run = true;
	}

	void Update()
	{
		if (!m_run) return;

		m_time += Time.deltaTime;
		float power = 0f;
		bool more = false;
		foreach (ShakeData shake in m_shakes)
		{
			if (m_time < shake.triggerTime + shake.duration)
			{
				more = true;
				if (m_time >= shake.triggerTime) power += shake.power;
			}
		}
		m_field.localPosition = m_oriPos + new Vector3(Random.Range(-power, power), Random.Range(-power, power), 0f);
		if (!more)
		{
			m_run = false;
			if (onFinished != null) onFinished();
		}
	}
}
