/*
 * Shows a one-shot text banner for round events by swapping a sprite name, replaying a tween and
 * playing a sound effect. Start subscribes one handler per WhatsUpNote value and hides the banner,
 * and OnDestroy removes the same pairs. The GOOD, GREAT, PERFECT and FEVER banners also ask for a
 * UI effect partway through the tween. FEVER pauses the game timer for the tween's full length.
 */
using UnityEngine;

public class DeckMarquee : MonoBehaviour
{
	public UISprite	m_sprite;
	public UITweener m_tween;

	// Use this for initialization
	void Start () 
	{
		EnumEventListener<WhatsUpNote>.Ins.WriteNote( WhatsUpNote.BEGIN_ROUND,			BeginRound );
		EnumEventListener<WhatsUpNote>.Ins.WriteNote( WhatsUpNote.PHASE_ONE_BREAK,		PlayBreakOff );
		EnumEventListener<WhatsUpNote>.Ins.WriteNote( WhatsUpNote.TAP_CARD_FEVER,		PlayFever );
		EnumEventListener<WhatsUpNote>.Ins.WriteNote( WhatsUpNote.TAP_CARD_GOOD,		PlayGood );
		EnumEventListener<WhatsUpNote>.Ins.WriteNote( WhatsUpNote.TAP_CARD_GREAT,		PlayGreat );
		EnumEventListener<WhatsUpNote>.Ins.WriteNote( WhatsUpNote.TAP_CARD_PERFECT,		PlayPerfect );
		EnumEventListener<WhatsUpNote>.Ins.WriteNote( WhatsUpNote.TIMES_UP,				PlayTimesUp );
		// Starts hidden; only PlayTextAnim turns the object back on.
		Hide();
	}
	
	void OnDestroy()
	{
		m_sprite = null;
		// Each EraseNote passes the same note and handler as the matching WriteNote in Start.
		EnumEventListener<WhatsUpNote>.Ins.EraseNote( WhatsUpNote.BEGIN_ROUND,			BeginRound );
		EnumEventListener<WhatsUpNote>.Ins.EraseNote( WhatsUpNote.PHASE_ONE_BREAK,		PlayBreakOff );
		EnumEventListener<WhatsUpNote>.Ins.EraseNote( WhatsUpNote.TAP_CARD_FEVER,		PlayFever );
		EnumEventListener<WhatsUpNote>.Ins.EraseNote( WhatsUpNote.TAP_CARD_GOOD,		PlayGood );
		EnumEventListener<WhatsUpNote>.Ins.EraseNote( WhatsUpNote.TAP_CARD_GREAT,		PlayGreat );
		EnumEventListener<WhatsUpNote>.Ins.EraseNote( WhatsUpNote.TAP_CARD_PERFECT,		PlayPerfect );
		EnumEventListener<WhatsUpNote>.Ins.EraseNote( WhatsUpNote.TIMES_UP,				PlayTimesUp );
	}
	
	//	Functions
	//============================================
	
	void Hide()
	{
		gameObject.SetActive( false );
	}
	
	void BeginRound( params object[] objs )
	{
		gameObject.SetActive( false );
	}
	
	void PlayBreakOff( params object[] objs )
	{
		PlayTextAnim( "BREAK OFF" );
		SoundManager.Ins.Play( DataManager.Config.SEBreakOff );
	}
	
	void PlayFever( params object[] objs )
	{
		PlayTextAnim( "FEVER" );
		// The effect is delayed to 16% of the tween's duration, so a 0.5 s tween gives 0.08 s.
		this.Invoke( "PlayUIEffect", UIEffectTiming.FEVER, m_tween.duration * 0.16f );
		// This TIMER_PAUSE is matched by the TIMER_CONTINUE in ContinuePlay, which Invoke runs
		// once the whole tween duration has passed.
		EnumEventListener<WhatsUpNote>.Ins.Call( WhatsUpNote.TIMER_PAUSE );
		Invoke( "ContinuePlay", m_tween.duration );
		SoundManager.Ins.Play( DataManager.Config.SEFever );
	}
	
	void ContinuePlay()
	{
		Hide();
		EnumEventListener<WhatsUpNote>.Ins.Call( WhatsUpNote.TIMER_CONTINUE );
	}
	
	void PlayGood( params object[] objs )
	{
		PlayTextAnim( "GOOD" );
		this.Invoke( "PlayUIEffect", UIEffectTiming.GOOD, m_tween.duration * 0.16f );
		SoundManager.Ins.Play( DataManager.Config.SEGood );
	}
	
	void PlayGreat( params object[] objs )
	{
		PlayTextAnim( "GREAT" );
		this.Invoke( "PlayUIEffect", UIEffectTiming.GREAT, m_tween.duration * 0.16f );
		SoundManager.Ins.Play( DataManager.Config.SEGreat );
	}
	
	void PlayPerfect( params object[] objs )
	{
		PlayTextAnim( "PERFECT" );
		this.Invoke( "PlayUIEffect", UIEffectTiming.PERFECT, m_tween.duration * 0.16f );
		SoundManager.Ins.Play( DataManager.Config.SEPerfect );
	}
	
	void PlayTimesUp( params object[] objs )
	{
		// No hide is scheduled here, so the banner stays up until BeginRound or a FEVER's
		// ContinuePlay hides it.
		PlayTextAnim( "TIMES UP" );
	}
	
	void PlayTextAnim( string spriteName )
	{
		m_sprite.spriteName = spriteName;
		m_sprite.MakePixelPerfect();
		// Resetting before PlayForward restarts the tween even while an earlier banner's run is
		// still going.
		m_tween.ResetToBeginning();
		m_tween.PlayForward();
		// The object is activated only after the sprite and tween are set up.
		gameObject.SetActive( true );
	}
	
	public	void	PlayUIEffect( UIEffectTiming timing )
	{
		UIEffectCenter.Ins.PlayOnce( timing );
	}
}
