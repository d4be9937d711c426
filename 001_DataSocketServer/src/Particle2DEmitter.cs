/*
 * Spawns pooled Particle2D copies of m_particle. Awake builds the pool once, and Start and Replay
 * call Go, which resets the pool and restarts timing. Each Update waits out the start delay, loops
 * or stops at m_duration, and emits a batch whenever the interval has elapsed and the count is
 * under m_maxParticle. A stop raises onFinished on the following Update. Dead particles come back
 * into the pool through ParticleDead.
 */
using UnityEngine;

public class Particle2DEmitter : ReplayMono
{
	public Particle2D m_particle;
	public Particle2DEmitterSetting m_emitterSetting;
	public Particle2DSetting m_particleSetting;

	private int m_addId;
	private float m_delayTime;
	private float m_lifeTime;
	private float m_nextEmitTime;
	private bool m_run;
	private bool m_die;
	private bool m_bInit;
	private PrefabDict<Particle2D> m_dict = new PrefabDict<Particle2D>();

	void Awake()
	{
		Init();
	}

	void Init()
	{
		// Go also calls Init, so this guard keeps the pool from being set up twice.
		if (m_bInit) return;
		m_bInit = true;

		m_dict.ReUse(gameObject, m_particle);

		m_addId = 0;
	}

	void Start()
	{
		Go();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_emitterSetting = null;
		m_particleSetting = null;
		m_particle = null;

		if (m_dict != null)
		{
			m_dict.Destroy();
			m_dict = null;
		}
	}

	public override void Replay()
	{
		Go();
	}

	void Update()
	{
		// Once stopped, onFinished fires once.
		if (m_die)
		{
			m_die = false;
			if (onFinished != null) onFinished();
		}

		if (!m_run) return;

		if (m_delayTime > 0)
		{
			m_delayTime -= Time.deltaTime;
			return;
		}

		if (m_lifeTime >= m_emitterSetting.m_duration)
		{
			if (m_emitterSetting.m_loop)
			{
				// Subtracting rather than zeroing keeps the overshoot: at 5.02 with a 5 second
				// duration, the next cycle starts at 0.02.
				m_lifeTime -= m_emitterSetting.m_duration;
			}
			else
			{
				Stop();
			}
		}

		m_lifeTime += Time.deltaTime;
		m_nextEmitTime -= Time.deltaTime;

		if (m_dict.Count >= m_emitterSetting.m_maxParticle) return;

		if (m_nextEmitTime <= 0f)
		{
			Emit();
		}
	}

	void ParticleDead(int particleId)
	{
		m_dict.NoUse(particleId);
	}

	public Particle2D ParticleIns
	{
		set
		{
			m_particle = value;
		}
	}

	public void Go()
	{
		Init();
		m_addId = 0;
		m_dict.ResetAll();
		m_run = true;
		m_die = false;
		m_delayTime = m_emitterSetting.m_startDelay;
		m_lifeTime = 0f;
		m_nextEmitTime = 0f;

		// With no delay the first batch is emitted immediately instead of on the next frame.
		if (m_delayTime == 0)
		{
			Emit();
		}
	}

	private void Stop()
	{
		m_run = false;
		m_die = true;
	}

	private void Emit()
	{
		if (m_particle == null) return;

		for (int i = 0; i < m_emitterSetting.m_emitNumber; ++i)
		{
			// The position in the emitter's cycle: 2.5 s into a 5 s duration gives 0.5, which each
			// particle uses to sample its settings.
			float timeFactor = m_lifeTime / m_emitterSetting.m_duration;
			// Ids start at 1 and keep rising until Go resets them; Produce and NoUse both key on
			// them.
			Particle2D par = m_dict.Produce(++m_addId);
			par.Born(m_addId, m_particleSetting, m_emitterSetting.m_bornArea.GetPoint(), timeFactor);
			par.OnDead = new IntCallback(ParticleDead);
			// The interval is sampled for each particle, so the last one in a batch sets the wait.
			m_nextEmitTime = m_emitterSetting.m_emitInterval.CalcVal(timeFactor);
		}
	}
}
