/*
 * Shows an integer on a UILabel that counts from its previous value to a new one while position
 * and scale tweens make it jump. SetValue and SetValueAndJumpTimes store the old and new values
 * and arm Update. Update lerps between the two values over maxTime and stops at the end. Each time
 * the scale tween finishes it calls AnimEnd, which replays the jump while repeats remain. The
 * label and both tweens must be assigned before Awake, which hooks AnimEnd onto the scale tween.
 */
using UnityEngine;

// 全局变化值的表现
public class HeroAtk : MonoBehaviour
{
	#region -- public

	public UILabel m_label ;
	public TweenPosition m_posTween ;
	public TweenScale m_scaleTween ;
	public string m_prefix = string.Empty ;
	public string m_suffix = string.Empty ;
	public float m_duration ;

	// 视觉上的跳数
	public enum JumpType
	{
		BIG,
		SMALL,
	}

	// 值的显示模式
	public enum ValueDisplayMode
	{
		INSTANCE,
		FADE,
	}

	#endregion

	#region -- member

	#region -- 参数
	public float bigJumpScale = 1.5f ;
	public float smallJumpScale = 1.1f ;
	#endregion

	#region -- 状态值
	private int m_oldAtk ;
	private int m_newAtk ;
	private float m_time ;
	private float maxTime ;
	private int animCount ;
	private bool m_run ;
	private JumpType howJump ;
	private EventDelegate animEnd ;
	#endregion

	#endregion

	#region -- function

	#region -- 内部

	void OnDestroy ()
	{
		m_label = null ;
		m_posTween = null ;
		m_scaleTween = null ;
		if ( animEnd != null )
		{
			animEnd.Clear () ;
			animEnd = null ;
		}
	}

	void Awake ()
	{
		animEnd = new EventDelegate ( AnimEnd ) ;
		m_scaleTween.AddOnFinished ( animEnd ) ;
	}

	void Start ()
	{
		ResetAnim () ;
	}

	void Update ()
	{
		if ( !m_run ) return ;

		// 计算时间
		m_time += Time.deltaTime ;
		// r becomes exactly 1 once m_time passes maxTime, so the last frame shows the new value
		// exactly and the count stops.
		float r = Mathf.Min ( 1 , m_time / maxTime ) ;
		if ( r == 1 )
		{
			m_run = false ;
		}

		// 计算数值
		float v = Mathf.Lerp ( m_oldAtk , m_newAtk , r ) ;
		m_label.text = string.Format ( "{0}{1}{2}" , m_prefix , Mathf.RoundToInt ( v ) , m_suffix ) ;
	}

	#region -- 生命周期 --
	/// <summary>
	/// 重置状态
	/// </summary>
	public void Reset ()
	{
		// Deactivating the object also halts Update and the tweens until one of the setters
		// reactivates it.
		gameObject.SetActive ( false ) ;
		m_oldAtk = 0 ;
		m_newAtk = 0 ;
		m_time = 0f ;
		m_run = false ;
	}

	/// <summary>
	/// 设定值,通过跳动
	/// </summary>
	/// <param name="val">目标值</param>
	/// <param name="jumpCount">跳多少次</param>
	/// <param name="jumpSec">跳一次要多少时间</param>
	/// <param name="doJump">跳动方式</param>
	public void SetValueAndJumpTimes ( int val , float jumpCount , float jumpSec , JumpType doJump)
	{
		gameObject.SetActive ( true ) ;

		// 获取值
		m_oldAtk = m_newAtk ;
		m_newAtk = val ;

		if ( jumpCount < 1 )
		{
			jumpCount = 1 ;
		}

		// 设定各种参数
		m_posTween.duration = jumpSec ;
		m_scaleTween.duration = m_posTween.duration ;
		maxTime = jumpCount * jumpSec ;
		// Example: jumpCount 3 with jumpSec 0.2 gives a 0.6 s count and two extra jumps after the
		// first. Fractional counts are rounded, so 2.4 gives one repeat.
		animCount = Mathf.RoundToInt ( jumpCount ) - 1 ;
		howJump = doJump ;

		m_time = 0 ;
		m_run = true ;

		JumpAnim () ;
	}

	/// <summary>
	/// 设定值,通过淡入淡出
	/// </summary>
	/// <param name="val">目标值</param>
	/// <param name="mode">表现方式,INSTANCE 瞬间 FADE 淡入淡出</param>
	/// <param name="doJump">跳动方式</param>
	public void SetValue ( int val , ValueDisplayMode mode = ValueDisplayMode.FADE , JumpType doJump = JumpType.BIG )
	{
		gameObject.SetActive ( true ) ;

		// 获取值
		m_oldAtk = m_newAtk ;
		m_newAtk = val ;

		ResetAnim () ;

		howJump = doJump ;

		// INSTANCE starts the clock at m_duration, so the first Update shows the final value at
		// once while the jump still plays.
		m_time = mode == ValueDisplayMode.FADE ? 0 : m_duration ;
		m_run = true ;

		JumpAnim () ;
	}
	#endregion

	#region -- 获取 --
	public int Val
	{
		get { return m_newAtk ; }
	}

	/// <summary>
	/// 攻击力字体的颜色
	/// </summary>
	/// <value>The color of the text.</value>
	public HeroFaith TextColor
	{
		set
		{
			m_label.bitmapFont = Define.GetFaithFont ( value ) ;
		}
	}
	#endregion

	#region -- 动画 --

	/// <summary>
	/// 播放动画
	/// </summary>
	public void PlayAnim ()
	{
		ResetAnim () ;

		howJump = JumpType.BIG ;
		JumpAnim () ;
	}

	// 跳动
	void JumpAnim ()
	{
		switch ( howJump )
		{
		case JumpType.BIG :
			m_posTween.ResetToBeginning () ;
			m_posTween.PlayForward () ;
			m_scaleTween.to =  Vector3.one * bigJumpScale ;
			break ;
		// SMALL only pulses the scale; the label does not move.
		case JumpType.SMALL :
			m_scaleTween.to = Vector3.one * smallJumpScale ;
			break ;
		default:
			break;
		}

		m_scaleTween.ResetToBeginning () ;
		m_scaleTween.PlayForward () ;

	}

	// 重置
	void ResetAnim ()
	{
		// Restores the default duration and cancels any pending repeat jumps.
		m_posTween.duration = m_duration ;
		m_scaleTween.duration = m_duration ;
		maxTime = m_duration ;
		animCount = 0 ;
	}

	// AnimEnd
	void AnimEnd ()
	{
		// Runs on every scale tween finish, including single jumps, where animCount is 0 and
		// nothing happens.
		if ( animCount > 0 )
		{
			animCount -- ;
			JumpAnim () ;
		}
	}
	#endregion

	#endregion

	#endregion
}
