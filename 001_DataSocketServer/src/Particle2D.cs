/*
 * A pooled 2D sprite particle. Awake adds a UISprite, binds its atlas either at once or after
 * AtlasStore finishes loading, and hides the object. Born activates it, samples its settings with
 * the emitter's time factor and attaches one move component. Update then turns age over lifetime
 * into a 0 to 1 factor that drives movement, wind, scale, rotation and colour in that order. Past
 * 1 it calls Die, which hands m_id to OnDead so the owner can recycle the particle.
 */
using UnityEngine;

public class Particle2D : MonoBehaviour
{
	public BindAtlas m_bindAtlas;
	public UISprite m_sprite;
	public string m_spriteName;
	public int m_depth;
	/// <summary>
	/// Die invokes it without a null check, so it must be assigned before the particle's first
	/// Update after Born.
	/// </summary>
	public IntCallback OnDead;

	private Particle2DSetting m_setting;
	private int m_id;
	private bool m_alive;
	private float m_bornTime;
	private float m_lifeTime;
	private Vector2 m_startWind;
	/// <summary>
	/// Total wind drift since Born, which resets it to zero.
	/// </summary>
	private Vector2 m_logWindPos;
	private Vector3 m_startSize;
	private Vector3 m_maxSize;
	private Vector3 m_startRotation;
	private Vector3 m_endRotation;
	private Vector3 m_rotationSpeed;
	private Color m_startColor;
	private MoveParticle2DBase m_moveCom;

	void Awake()
	{
		m_sprite = NGUITools.AddMissingComponent<UISprite>(gameObject);
		LoadAtlas();
		// Stays hidden until Born activates it.
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		m_sprite = null;
		m_setting = null;
		m_moveCom = null;
		OnDead = null;
		// Removes the pending atlas callback, so a load that finishes after destruction does not
		// touch this object.
		AtlasStore.Instance.RemoveCallBack(new LoadResourceEvent.CompleteCallback(AtlasLoadComplete));
	}

	void Update()
	{
		if (!m_alive) return;

		float factor;

		// A zero lifetime gives a factor above 1, so the particle dies on its first update and no
		// division by zero occurs.
		if (m_lifeTime == 0f)
		{
			factor = 1.1f;
		}
		else
		{
			// A particle born at 2.0 s with a 4 s life has a factor of 0.25 at 3.0 s.
			factor = (Time.time - m_bornTime) / m_lifeTime;
		}

		if (factor > 1f)
		{
			Die();
			return;
		}

		// Movement runs first because move components overwrite localPosition; wind is then added
		// on top.
		if (m_moveCom != null)
		{
			m_moveCom.UpdatePos(factor);
		}

		DoWind(factor);
		DoScale(factor);
		DoRotate(factor);
		DoColor(factor);
	}

	public void Born(int id, Particle2DSetting setting, Vector2 pos, float timeFactor)
	{
		gameObject.SetActive(true);
		m_id = id;
		m_setting = setting;
		m_alive = true;
		m_bornTime = Time.time;
		m_lifeTime = setting.m_lifeTime.CalcVal(timeFactor);
		m_startWind = setting.m_startWind.CalcVal(timeFactor);
		m_logWindPos = Vector2.zero;
		m_startSize = setting.m_startSize.CalcVal(timeFactor);
		m_maxSize = setting.m_maxSize.CalcVal(timeFactor);
		m_startRotation = setting.m_startRotation.CalcVal(timeFactor);
		m_endRotation = setting.m_endRotation.CalcVal(timeFactor);
		m_rotationSpeed = setting.m_rotationSpeed.CalcVal(timeFactor);
		m_startColor = setting.m_startColor.CalcVal(timeFactor);

		// Set before CreateMove, since each move component's Init reads localPosition as its start
		// or pivot.
		transform.localPosition = pos;
		transform.localScale = new Vector3(m_startSize.x, m_startSize.y);
		transform.localEulerAngles = m_startRotation;
		m_sprite.color = m_startColor;

		CreateMove(timeFactor);
		// Applies the start state of scale, rotation and colour; wind is left for the first
		// Update.
		DoScale(0f);
		DoRotate(0f);
		DoColor(0f);
	}

	void CreateMove(float timeFactor)
	{
		switch (m_setting.m_moveType)
		{
			case MoveType.REGULAR:
				AttachMove<MoveRegular>();
				m_moveCom.Init(m_setting.m_moveRegular, timeFactor);
				break;
			case MoveType.CIRCLE:
				AttachMove<MoveCircular>();
				m_moveCom.Init(m_setting.m_moveCircle, timeFactor);
				break;
			case MoveType.EIGHT:
				AttachMove<MoveEight>();
				m_moveCom.Init(m_setting.m_moveCircle, timeFactor);
				break;
			case MoveType.FLOWER:
				AttachMove<MoveFlower>();
				m_moveCom.Init(m_setting.m_moveFlower, timeFactor);
				break;
			case MoveType.BEZIER_CURVE:
				AttachMove<MoveBezierCurve>();
				m_moveCom.Init(m_setting.m_moveBezier, timeFactor);
				break;
			case MoveType.FLY_OBJECT:
				AttachMove<MoveFlyObject>();
				m_moveCom.Init(m_setting.m_moveBezier, timeFactor);
				break;
		}
	}

	void AttachMove<T>() where T : MoveParticle2DBase
	{
		// The first component attached is kept for later Born calls, so a pooled particle reuses
		// it and only its Init runs again.
		if (m_moveCom != null) return;

		m_moveCom = NGUITools.AddMissingComponent<T>(gameObject);
	}

	void Die()
	{
		m_alive = false;
		OnDead(m_id);
	}

	void DoWind(float factor)
	{
		Vector2 wind = m_startWind;

		if (m_setting.m_advanceWind)
		{
			wind = m_startWind * m_setting.m_windCurve.Evaluate(factor);
		}

		m_logWindPos += wind * Time.deltaTime;
		// The full drift since birth is added to the position the move component just wrote, so
		// with a wind of 10 pixels per second the offset after 2 seconds is about 20.
		transform.localPosition += new Vector3(m_logWindPos.x, m_logWindPos.y, 0f);
	}

	void DoScale(float factor)
	{
		if (m_setting.m_advanceSize)
		{
			factor = m_setting.m_sizeCurve.Evaluate(factor);
		}

		// Linear blend from start size to max size: a start of 1, a max of 3 and a factor of 0.5
		// give 2.
		Vector2 size = m_startSize * (1f - factor) + m_maxSize * factor;
		transform.localScale = new Vector3(size.x, size.y);
	}

	void DoRotate(float factor)
	{
		if (m_setting.m_foreverRotation)
		{
			float elapsed = Time.deltaTime;
			// Lerp clamps its factor to 0..1, so this is m_rotationSpeed times the frame time,
			// which treats m_rotationSpeed as degrees per second.
			Vector3 rot = Vector3.Lerp(Vector3.zero, m_rotationSpeed, elapsed);
			transform.Rotate(rot);
			return;
		}

		if (m_setting.m_advanceRotation)
		{
			factor = m_setting.m_rotationCurve.Evaluate(factor);
		}

		// Euler angles are blended without wrapping, so a blend from 0 to 360 makes one full turn.
		Vector3 euler = m_startRotation * (1f - factor) + m_endRotation * factor;
		transform.localEulerAngles = euler;
	}

	void DoColor(float factor)
	{
		if (m_setting.m_advanceColor)
		{
			// The gradient tints the start colour; without m_advanceColor the colour set in Born
			// stays.
			m_sprite.color = m_startColor * m_setting.m_addColor.Evaluate(factor);
		}
	}

	void LoadAtlas()
	{
		// A cached atlas is applied immediately; otherwise a load is requested and
		// AtlasLoadComplete runs when it completes.
		if (m_bindAtlas != null && m_bindAtlas.GetAssetPath() != null)
		{
			UIAtlas atlas = AtlasStore.Instance.GetRes(m_bindAtlas.GetAssetPath()) as UIAtlas;

			if (atlas == null)
			{
				LoadResourceEvent evt = new LoadResourceEvent(new LoadResourceEvent.CompleteCallback(AtlasLoadComplete));
				evt.AddAsset(m_bindAtlas.GetAssetPath());
				AtlasStore.Instance.PrepareThese(evt);
			}
			else
			{
				AtlasLoadComplete();
			}
		}
	}

	void AtlasLoadComplete()
	{
		UIAtlas atlas = AtlasStore.Instance.GetRes(m_bindAtlas.GetAssetPath()) as UIAtlas;
		m_sprite.atlas = atlas;
		m_sprite.spriteName = m_spriteName;
		m_sprite.depth = m_depth;
		// Sizes the sprite to match its image in the atlas.
		m_sprite.MakePixelPerfect();
	}
}
