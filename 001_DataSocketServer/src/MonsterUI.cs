/*
 * Drives one battle monster: its HP and round counter, damage modifiers, auras, animations, HP bar
 * and lock-on marker. InitMonster loads the template, Init resets state (taking HP and rounds from
 * BattleRecover when recovering) and DoBodySetting sizes the widgets. Damage comes in two steps:
 * Hurt or OnlyHurt change realHp at once, while DisplayHurtHP later moves the bar and shows the
 * number. AI acts run one at a time from mobExeQueue in the DoAIActs coroutine, each held open by
 * waitExeAct until the PlayMobActAnim, LaunchAIExe, MobActAnimEnd chain clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterUI : MonoBehaviour
{
	#region UI AREA
	public Animator m_anim;
	public HPSlider m_hpBar;
	public UISprite m_hpForeFG;
	public UISprite m_hpBackFG;
	public UISprite m_hpBG;
	public UISprite m_danger;
	public BoxCollider2D m_collider;
	public UITexture m_image;
	public BindTextureLoader m_fullImageLoader;
	public UITexture m_outline;
	public BindTextureLoader m_outlineLoader;
	public UILabel m_roundText;
	public TweenScale m_roundTween;
	public TweenColor m_roundWarningTween;
	
	public UIWidget m_animRoot;
	public EffectPlayer m_effectPlayer;
	
	public UITweener lockOnTween;
	public UILabel lockOnLabel;
	
	public MobBuffIconList buffIcons;

	Vector3 m_oriHPPos;
	const int NO_LOCKED_ORDER = 999;
	const int BASE_DEPTH = 32;
	

	float m_imageWidth;
	float m_imageHeight;

	public JumpNumber m_jumpHpPrefab;
	#endregion
	#region HURT FORMULA

	public PctMultipledValue dmgPct = new PctMultipledValue();
	public PctMultipledValue defencePct = new PctMultipledValue();

	private PctMultipledValue atkPct = new PctMultipledValue();

	public List<PctMultipledValue> faithDmgPct;

	public List<PctMultipledValue> raceDmgPct;

	#endregion

	#region HOOK

	public MonsterPlugBuilder plugBuilder;
	public MonsterTimer plugTimer;

	public AtkToMobCallback onHurt;
	public MobDisplayDmgCallback onDisplayHurt;
	public MobCallback onDead;
	#endregion

	/// <summary>
	/// Builds four faith and three race multiplier slots; ApplyDmgReduce skips any faith or race
	/// value not below these counts. The original HP bar position and image size are kept so
	/// DoBodySetting scales from them, not from an earlier scaled size.
	/// </summary>
	void Awake()
	{
		faithDmgPct = new List<PctMultipledValue>();
		for (int i = 0; i < 4; ++i)
		{
			faithDmgPct.Add(new PctMultipledValue());	
		}
		raceDmgPct = new List<PctMultipledValue>();
		for (int i = 0; i < 3; ++i)
		{
			raceDmgPct.Add(new PctMultipledValue());	
		}
		
		m_oriHPPos = m_hpBar.transform.localPosition;
		m_imageWidth = m_image.width;
		m_imageHeight = m_image.height;
		plugBuilder.SetOwner(this);
	}

	void Start()
	{
		// Erased in OnDestroy with the same handlers, so a destroyed monster no longer receives
		// idle or stop notes.
		EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.MONSTER_IDLE, GoIdle);
		EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.MONSTER_STOP, GoStop);
	}

	void OnDestroy()
	{
		EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.MONSTER_IDLE, GoIdle);
		EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.MONSTER_STOP, GoStop);
		m_anim = null;
		m_hpBar = null;
		m_hpForeFG = null;
		m_hpBackFG = null;
		m_hpBG = null;
		m_danger = null;
		m_image = null;
		m_fullImageLoader = null;
		m_outline = null;
		m_outlineLoader = null;
		m_roundText = null;
		m_roundTween = null;
		m_roundWarningTween = null;
		m_animRoot = null;
		m_effectPlayer = null;
		lockOnTween = null;
		lockOnLabel = null;
		buffIcons = null;
		m_jumpHpPrefab = null;
		onHurt = null;
		onDead = null;
		dmgPct = null;
		defencePct = null;
		plugBuilder = null;
		plugTimer = null;

		m_template = null;
		auraMgr = null;
		aiExe = null;
		mobExeQueue = null;
		curActExe = null;
	}

	int posIdx;
	public int PosId 
	{ 
		get
		{
			return posIdx;
		}
	}

	MonsterTemplate m_template;

	public void InitMonster(int posIdx, WaveMonsterInfo wmInfo)
	{
		// posIdx and the template must be set before Init, which reads both for recovery lookups
		// and widget setup.
		this.posIdx = posIdx;
		MonsterTemplateStorage mStorage = DataManager.instance.GetStorage<MonsterTemplateStorage>();
		m_template = mStorage.GetAt(wmInfo.MonsterId);
		Init();
		// setup round text and color

		SetRoundText();

		DoBodySetting(wmInfo.bodySetting);
	}


	private void Init()
	{
		plugBuilder.DetachAllPlug();
		
		// The aura manager is created once per component and only reinitialised on later inits.
		if (auraMgr == null)
		{
			auraMgr = new MobAuraManager();
			auraMgr.IconList = buffIcons;
		}
		auraMgr.Init();
		aiExe = null;

		aiExe = new MobNormalAIExecutor(this, m_template.AI_bind.Get());

		isCrited = false;
		// When recovering, BattleRecover may overwrite realHp by reference, after HP_CHANGE
		// already fired for the template value.
		SetRealHP(m_template.Hp);
		
		if (BattleRecover.Ins.DoRecover)
		{
			BattleRecover.Ins.SetMobHP(posIdx, ref realHp);
		}

		// The bar takes the template maximum first, then the possibly recovered current HP.
		m_hpBar.Init(m_template.Hp);
		ApplyHPBar();

		waitingRound = m_template.FirstRound;
		if (BattleRecover.Ins.DoRecover)
		{
			BattleRecover.Ins.SetMobRound(posIdx, ref waitingRound);
		}

		m_fullImageLoader.LoadBindTexture(m_template.FullImage);
		
		m_outline.color = BattleData.Ins.GetOutlineColor(m_template.Faith);
		
		m_outlineLoader.LoadBindTexture(m_template.OutlineImage);
		
		m_hpForeFG.color = m_outline.color;
		
		// Rank is shifted by one and padded to two digits, so rank value 0 selects
		// MonsterHPBarBG01.
		string rankBGName = string.Format("MonsterHPBarBG{0:D2}",((int)m_template.Rank + 1));

		m_hpBG.spriteName = rankBGName;

		UpdateDanger();

		HideLockOn();
	}

	void DoBodySetting(MobBodySetting setting)
	{
		if (setting == null)
		{
			return;
		}

		// Depth grows with position, so position 2 draws at 34, above position 1 at 33. Sizes
		// round up: a 200 wide image with BodyScale 1.25 becomes 250.
		m_image.depth = BASE_DEPTH + posIdx;
		m_image.width = Mathf.CeilToInt((float)m_imageWidth * setting.BodyScale);
		m_image.height = Mathf.CeilToInt((float)m_imageHeight * setting.BodyScale);
		m_outline.width = m_image.width;
		m_outline.height = m_image.height;

		m_hpBar.transform.localPosition = m_oriHPPos + 
			new Vector3(setting.HPBarXOffset, setting.HPBarYOffset, 0);
		m_hpForeFG.width = setting.HPBarWidth;
		m_hpBackFG.width = setting.HPBarWidth;
		// The background is 4 wider than the bar; the collider is the bar's width and twice the
		// bar's local y offset tall.
		m_hpBG.width = setting.HPBarWidth + 4;
		m_collider.transform.localPosition = new Vector3(setting.HPBarXOffset, 0, 0);;

		m_collider.size = new Vector2(m_hpForeFG.width, m_hpBar.transform.localPosition.y * 2);
	}
	
	bool doingAction;
	
	public bool DoingAction 
	{
		get
		{
			return doingAction;
		}
	}

	public bool Alive 
	{
		get
		{
			return realHp > 0;
		}
	}

	public int HP 
	{ 
		get
		{
			return realHp;
		}
	}

	public int MaxHP
	{
		get
		{
			return m_template.Hp;
		}
	}

	public MonsterRank Rank
	{
		get
		{
			return m_template.Rank;
		}
	}

	public HeroFaith Faith
	{
		get
		{
			return m_template.Faith;
		}
	}
	
	public float TotalAtk
	{
		get
		{
			return m_template.Atk * atkPct.Val;
		}
	}

	public int WaitingRound
	{
		get
		{
			return waitingRound;
		}
	}

	public int Def
	{
		get
		{
			float result = defencePct.Val * m_template.Def;

			return Mathf.RoundToInt(result);
		}
	}

	public MonsterTemplate Template
	{
		get
		{
			return m_template;
		}
	}

	public MonsterAITemplate AITemplate 
	{
		get
		{
			if (m_template == null)
			{
				return null;
			}
			return m_template.AI_bind.Get();
		}
	}

	int realHp;

	void SetRealHP(int val)
	{
		// Negative values clamp to 0, and HP_CHANGE is raised on every call, even when the value
		// is unchanged.
		if (val < 0)
		{
			realHp = 0;
		}
		else
		{
			realHp = val;
		}
		EnumEventListener<MobAINote>.Ins.Call(MobAINote.HP_CHANGE, this);
	}

	void ApplyHPBar()
	{
		m_hpBar.HP = realHp;
	}
	
	public void Heal(int healPoint)
	{
		// Capped at MaxHP: with MaxHP 100, HP 90 and a heal of 30 the result is 100.
		SetRealHP(Mathf.Min(MaxHP, realHp + healPoint));
		
		ApplyHPBar();
		PlayEffect(81);
	}

	public int ApplyLockHp(int inputDmg)
	{
		MobLockHPAura lockHpAura = auraMgr.GetAura(MobAuraType.LOCK_HP) as MobLockHPAura;
		// Without a LOCK_HP aura the damage passes through unchanged.
		if (lockHpAura == null)
		{
			return inputDmg;
		}
		else
		{
			return lockHpAura.CalculateDmg(inputDmg);
		}
	}

	public int ApplyDmgReduce(int inputDmg, HeroFaith dmgFaith, CharRace dmgRace)
	{
		// General, faith and race multipliers apply in turn and the product is rounded; the result
		// never drops below 1, so a hit rounding to 0 still deals 1.
		float result = dmgPct.Val * inputDmg;
		if ((int)dmgFaith < faithDmgPct.Count)
		{
			result = faithDmgPct[(int)dmgFaith].Val * result;
		}
				
		if ((int)dmgRace < raceDmgPct.Count)
		{
			result = raceDmgPct[(int)dmgRace].Val * result;
		}

		return Mathf.Max(Mathf.RoundToInt(result), 1);
	}

	public void HurtAndDisplay(AtkToMob atk)
	{
		Hurt(atk);
		atk.DisplayDmg();
	}

	public void Hurt(AtkToMob atk)
	{
		OnlyHurt(atk);

		if (onHurt != null)
		{
			onHurt(atk);
		}
	}

	public void OnlyHurt(AtkToMob atk)
	{
		// onDead fires only on the change from alive to dead, so further hits on a dead monster do
		// not raise it again.
		bool wasAlive = Alive;
		SetRealHP(atk.CalcMobHp(this));
		if (wasAlive && !Alive && onDead != null)
		{
			onDead(this);
		}
	}

	public void DisplayHurtHP(ToMobDmg tmd)
	{
		// The hurt trigger is deferred through Invoke after switching to idle. The bar drops by
		// dealDmg here, apart from realHp, so shown HP catches up only when the display runs.
		AnimIdle();
		Invoke("AnimHurt", 0);
		m_hpBar.HP -= tmd.dealDmg;
		
		PlayEffect(tmd.effectId);

		PlayJumpHP(tmd.displayDmg, tmd.isCritical, tmd.faith);

		if (onDisplayHurt != null)
		{
			onDisplayHurt(tmd);
		}
	}

	private void PlayJumpHP(int dmg, bool critical, HeroFaith faith)
	{
		GameObject jumpHpObj = NGUITools.AddChild(gameObject, m_jumpHpPrefab.gameObject);
		JumpNumber jumpHp = jumpHpObj.GetComponent<JumpNumber>();
		jumpHp.Number = dmg;
		jumpHp.Critical = critical;
		jumpHp.Faith = faith;
		jumpHp.gameObject.SetActive(true);

		// isCrited keeps any critical until DoAIActs finishes its acts and clears it.
		isCrited |= critical;
		if (critical)
		{
			EnumEventListener<MobAINote>.Ins.Call(MobAINote.BE_CRITICALED, this);
			BattleUIManager.Ins.HeavyShakeUI();
		}
	}

	public void SetAtkPct(int pct)
	{
		atkPct.Add(pct);
		UpdateDanger();
	}

	public void RemoveAtkPct(int pct)
	{
		atkPct.Remove(pct);
		UpdateDanger();
	}

	public void Reborn()
	{
		SetRealHP(m_template.Hp);
		ApplyHPBar();		
		aiExe.Reborn();
		AnimBorn();
	}

	public void UpdateDanger()
	{
		// The marker shows when this monster's attack exceeds BattleData's maximum of BStat.HP; it
		// is refreshed whenever the attack multiplier changes.
		bool danger = TotalAtk > BattleData.Ins.Max(BStat.HP);
		
		m_danger.gameObject.SetActive(danger);
	}

	int waitingRound;

	void UpdateRoundText ()
	{
		m_roundTween.ResetToBeginning();
		m_roundTween.PlayForward();
		// The text changes 30 percent into the scale tween, e.g. 0.15 seconds into a 0.5 second
		// tween.
		Invoke("SetRoundText", m_roundTween.duration * .3f);
	}

	void SetRoundText()
	{
		m_roundText.color = Color.white;
		// The warning tween runs while three or fewer rounds remain.
		m_roundWarningTween.enabled = waitingRound <= 3;
		m_roundText.text = waitingRound.ToString();
	}

	public void AddRound(int add)
	{
		waitingRound += add;
		UpdateRoundText();
	}

	public void CountRound()
	{
		waitingRound -= 1;
		UpdateRoundText();
	}

	public void ResetRound()
	{
		// The counter reloads from EachRound only once it has reached 0; otherwise only the text
		// refreshes.
		if (waitingRound == 0)
		{
			waitingRound = m_template.EachRound;
		}
		SetRoundText();
	}

	public void LateBorn (float late)
	{
		Invoke ("AnimBorn", late);
	}
	
	public void AnimBorn ()
	{
		gameObject.SetActive(true);
		// Action values used here: 0 born, 1 idle, 2 attack, 3 die, 4 stop.
		m_anim.SetInteger("Action", 0);
	}
	
	public void GoDie()
	{
		aiExe.Die();
		AnimDie();
	}

	void AnimDie ()
	{
		SoundManager.Ins.Play(DataManager.Config.SEMonsterDie, 0, false, 1);
		m_anim.SetInteger ("Action", 3);
	}

	public void AnimIdle ()
	{
		m_anim.SetInteger ("Action", 1);
	}

	private void AnimHurt()
	{
		m_anim.SetTrigger("Hurt");
	}

	public void Hide()
	{
		gameObject.SetActive (false);
	}

	public void PlayEffect (int effectId)
	{
		m_effectPlayer.PlayEffect(effectId);
	}

	Queue<MobExeBase> mobExeQueue;
	
	MobExeBase curActExe;

	MobAuraManager auraMgr;

	MobAIExecutor aiExe;

	public void DoPreemptiveAction()
	{
		// Switches to the preemptive queue and starts the act loop directly, without the checks
		// DoAction makes.
		doingAction = true;
		mobExeQueue = aiExe.PreExeQueue;
		StartCoroutine(DoAIActs());
	}

	public void DoAction()
	{
		// Round actions are fetched on every call; the round-end list is added only when the
		// counter is 0.
		aiExe.FetchRoundActionList();

		if (waitingRound == 0)
		{
			// Round 用盡
			aiExe.FetchExeList();
		}
		mobExeQueue = aiExe.ExeQueue;

		// A queue already running (an instant reaction's) takes these acts in turn, so a second
		// coroutine is never started.
		if (!doingAction && mobExeQueue.Count > 0)
		{
			doingAction = true;
			StartCoroutine(DoAIActs());
		}
	}

	public void DoInstanceAct(MobExeBase mobExe)
	{
		// An instant act arriving before any DoAction falls back to the AI's main execution queue.
		if (mobExeQueue == null)
		{
			mobExeQueue = aiExe.ExeQueue;
		}
		mobExeQueue.Enqueue(mobExe);
		if (!doingAction)
		{
			doingAction = true;
			StartCoroutine(DoAIActs());
		}
	}

	IEnumerator DoAIActs()
	{
		// waitExeAct is set before Perform and polled every 0.1 seconds until MobActAnimEnd clears
		// it. Acts enqueued meanwhile are taken by this same loop.
		while (mobExeQueue.Count > 0)
		{
			curActExe = mobExeQueue.Dequeue();
			waitExeAct = true;
			curActExe.Perform(this);

			while (waitExeAct)
			{	
				yield return new WaitForSeconds(0.1f);
			}
		}
		doingAction = false;
		isCrited = false;
	}

	public void PlayMobActAnim()
	{
		AnimAttack();
		curActExe.PlayEffect(this);
		// Execute runs 0.08 seconds after the attack animation starts and the act ends 0.1 seconds
		// later, so each animated act lasts at least about 0.18 seconds.
		Invoke("LaunchAIExe", 0.08f);
	}
	
	public void AnimAttack()
	{
		m_anim.SetInteger ("Action", 2);
	}

	void LaunchAIExe()
	{
		curActExe.Execute(this);
		Invoke("MobActAnimEnd", 0.1f);
	}

	void MobActAnimEnd()
	{
		AnimIdle();
		waitExeAct = false;
		curActExe = null;
	}

	public void SendDmg(float multiplier = 1)
	{
		// Damage is rounded from the scaled attack, e.g. 1.5 times 30 gives 45. A CONFUSION aura
		// turns it into a single-target faith attack on the monster team.
		int atkDmg = Mathf.RoundToInt(multiplier * TotalAtk);

		if (auraMgr.HasAura(MobAuraType.CONFUSION))
		{
			SendDmgToMob(atkDmg);
		}
		else
		{
			MobFaithAtk mobAtk = new MobFaithAtk(m_template.Faith, atkDmg);
			SendDmgToPlayer(mobAtk);
		}
	}

	/// <summary>
	/// Counter attacks are flagged, pass false to Hurt and raise no AFTER_ATTACK note, unlike
	/// SendDmgToPlayer.
	/// </summary>
	public void SendCounterAtk(int fixedDmg)
	{	MobFaithAtk atk = new MobFaithAtk(m_template.Faith, fixedDmg);
		atk.counterAtk = true;

		ConditionHelper.LastAtkMob = this;
		BattleData.Ins.Hurt(atk, false);
	}

	public void SendDmgToPlayer(AtkToPlayer atk)
	{
		ConditionHelper.LastAtkMob = this;
		BattleData.Ins.Hurt(atk, true);
		
		EnumEventListener<MobAINote>.Ins.Call(MobAINote.AFTER_ATTACK, this);
	}

	void SendDmgToMob(int atkDmg)
	{
		HeroFaithAtk faithAtk = new HeroFaithAtk(m_template.Faith, CharRace.NO_CARE, atkDmg, AtkTargetCount.ONE, HeroFaith.NONE, AtkToMobType.FAITH);
		
		MonsterTeam.Ins.ReceiveAtkDisplay(faithAtk);
		EnumEventListener<MobAINote>.Ins.Call(MobAINote.AFTER_ATTACK, this);
	}

	void GoIdle(params object[] objs)
	{
		AnimIdle();
	}

	void GoStop(params object[] objs)
	{
		// Dead monsters keep their current animation.
		if (Alive)
		{
			m_anim.SetInteger ("Action", 4);
		}
	}

	public MobAuraManager AuraMgr 
	{
		get
		{
			return auraMgr;
		}
	}

	public void AddAura(MobAuraBase newAura)
	{
		// The tracer is made before the manager takes the aura; only attack percentage auras
		// refresh the danger marker.
		newAura.MakeTracer(this);
		auraMgr.AddAura(newAura);
		if (newAura.AuraType == MobAuraType.ATK_PCT_UP || newAura.AuraType == MobAuraType.ATK_PCT_DOWN)
		{
			UpdateDanger();
		}
	}

	public void CancelAura(MobAuraType type)
	{
		auraMgr.CancelAuraType(type);
	}

	public void ApplyDamageCurse()
	{
		auraMgr.ExecuteInType(MobAuraType.POISON);
		auraMgr.ExecuteInType(MobAuraType.LEECH);
		auraMgr.ExecuteInType(MobAuraType.SELF_BOMB);
	}

	public void ApplyAuraExe()
	{
		auraMgr.ExecuteInType(MobAuraType.LEEH_HERO_HP);
		auraMgr.ExecuteInType(MobAuraType.MINUS_QI);
		auraMgr.ExecuteInType(MobAuraType.TRANS_UNO_COLOR);
		auraMgr.ExecuteInType(MobAuraType.TRANS_UNO_IMAGE);
		auraMgr.ExecuteInType(MobAuraType.HEAL);
	}

	public void ApplyAtkAura()
	{
		auraMgr.ExecuteInType(MobAuraType.HEAVY_ATK);
	}

	public void ShowInfo()
	{
		DialogCaller.Ins.ShowMobInfo(this);
	}

	public void HideInfo()
	{
		DialogCaller.Ins.HideMobInfo();
	}

	public void ToggleLockOn()
	{
		// The lock-on tween's active state serves as the locked flag.
		if (lockOnTween.gameObject.activeSelf)
		{
			MonsterTeam.Ins.CancelLockOn();
		}
		else
		{
			MonsterTeam.Ins.SelectLockOn(this);
		}
	}

	int lockedOrder;

	public void OnlyOneLockOn()
	{
		// A single lock gets order 1 and hides the number label.
		lockedOrder = 1;
		lockOnLabel.gameObject.SetActive(false);
		ShowLockOn();
	}

	public void SetLockOnOrder(int order)
	{
		lockedOrder = order;
		lockOnLabel.text = order.ToString();
		lockOnLabel.gameObject.SetActive(true);
		ShowLockOn();
	}

	void ShowLockOn()
	{
		lockOnTween.gameObject.SetActive(true);
		lockOnTween.ResetToBeginning();
		lockOnTween.PlayForward();
	}

	public void HideLockOn()
	{
		// An unlocked monster reports NO_LOCKED_ORDER, 999, through LockOrder.
		lockedOrder = NO_LOCKED_ORDER;
		lockOnTween.gameObject.SetActive(false);
		lockOnLabel.gameObject.SetActive(false);
	}

	public int LockOrder
	{
		get
		{
			return lockedOrder;
		}
	}

	public bool IsCrited
	{
		get
		{
			return isCrited;
		}
	}

	bool isCrited;
	bool waitExeAct;
}
