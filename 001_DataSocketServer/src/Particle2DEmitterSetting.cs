/*
 * Serializable emitter settings: start delay, spawn area, batch interval and size, looping, cycle
 * length in seconds and particle cap.
 */
using UnityEngine;

[System.Serializable]
public class Particle2DEmitterSetting
{
	public float m_startDelay;
	public EmitArea m_bornArea;
	[InitEFloatAttribute(0.1f, 0.01f, 0.5f)]
	public EffectFloat m_emitInterval;
	public bool m_loop = true;
	public float m_duration = 5f;
	public int m_maxParticle = 100;
	[Range(1,100)]
	public int m_emitNumber = 1;
}
