using UnityEngine;

/// <summary>
/// Movement strategy attached to a Particle2D; Init runs once per birth and UpdatePos runs every
/// frame while alive.
/// </summary>
public abstract class MoveParticle2DBase : MonoBehaviour
{
	/// <summary>
	/// 初始化粒子的运动状态
	/// </summary>
	public abstract void Init(MoveSettingBase setting, float timeFactor);

	/// <summary>
	/// 这里每帧更新粒子的运动状态
	/// </summary>
	/// <param name="factor">粒子上的已过时间除以总生命时间</param>
	public abstract void UpdatePos(float factor);
}
