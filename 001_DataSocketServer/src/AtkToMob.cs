/*
 * Models one hero attack on monsters and works out, applies and logs its damage. A caller builds a
 * subclass and may attach a BeforeAtkAttr and an AfterAtkAttr. It then calls CalcMobHp once for
 * each target mob, and DisplayDmg to show every logged hit. CalcMobHp passes the base damage
 * through the before hook, the subclass formula, the cap at the mob's HP and the after hook, and
 * records the result in hurtLog. TestDmg runs only the before hook and the subclass preview
 * formula, so no state changes.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AtkToMob
{
	public int hurtEffectId;
	/// <summary>
	/// Keyed by mob. AddLog uses Dictionary.Add, so logging the same mob twice before the log is
	/// cleared throws; HeroNormalAtk.Launch is what clears it between attacks.
	/// </summary>
	public Dictionary<MonsterUI, ToMobDmg> hurtLog;
	public bool counterAtk;
	
	protected HeroFaith targetFaith;
	protected AtkTargetCount targetCount;

	protected HeroFaith dmgFaith;
	protected CharRace dmgRace;
	protected int oriDmg;

	protected int finalDmg;
	protected int dmgToMob;

	private AtkToMobType atkType;

	private BeforeAtkAttr beforeAttr;
	private AfterAtkAttr afterAttr;
	
	/// <summary>
	/// Implementations must set finalDmg here, because CalcMobHp reads it straight after the call.
	/// </summary>
	protected abstract void CalcDamage(int inputDmg, MonsterUI mob);
	/// <summary>
	/// Returns the damage without storing it; TestDmg uses it to preview a hit.
	/// </summary>
	protected abstract int TestCalcDamage(int inputDmg, MonsterUI mob);

	public AtkToMob(HeroFaith dmgFaith, CharRace dmgRace, int oriDmg,
		AtkTargetCount targetCount, HeroFaith targetFaith, AtkToMobType atkType)
	{
		this.dmgFaith = dmgFaith;
		this.dmgRace = dmgRace;
		this.oriDmg = oriDmg;
		this.targetFaith = targetFaith;
		this.targetCount = targetCount;
		this.atkType = atkType;

		hurtEffectId = 0;
		counterAtk = false;
		hurtLog = new Dictionary<MonsterUI, ToMobDmg>();
	}

	~AtkToMob()
	{
		hurtLog.Clear();
		hurtLog = null;

		beforeAttr = null;
		afterAttr = null;
	}

	public AtkToMobType AtkType
	{
		get { return atkType; }
	}

	public CharRace DmgRace
	{
		get { return dmgRace; }
	}

	public AtkTargetCount TargetCount
	{
		get { return targetCount; }
	}

	public HeroFaith TargetFaith
	{
		get { return targetFaith; }
	}

	public virtual bool IsCritical()
	{
		return false;
	}

	public int FinalDmg
	{
		get { return finalDmg; }
	}

	public BeforeAtkAttr BeforehandWork
	{
		set { beforeAttr = value; }
	}

	public AfterAtkAttr AfterwardWork
	{
		set { afterAttr = value; }
	}

	public int CalcMobHp(MonsterUI mob)
	{
		// The before hook gets the unmodified oriDmg and its return value replaces it; with no
		// hook the base damage passes through unchanged.
		int orgDmg = oriDmg;
		if(beforeAttr != null) {
			orgDmg = beforeAttr.ChangeDamage(oriDmg, mob);
		}
		
		CalcDamage(orgDmg, mob);
		// The damage is capped at the mob's current HP first. For example, finalDmg 500 on a mob
		// with 120 HP sends 120 into ApplyLockHp. finalDmg stays 500, and that is the number the
		// after hook, the max-damage record and the display use.
		dmgToMob = mob.ApplyLockHp(Mathf.Min(finalDmg, mob.HP));

		if(afterAttr != null) {
			afterAttr.DoSomethingBaseOnDamage(finalDmg);
		}
		ConditionHelper.SetMaxDmgToMob(finalDmg);

		AddLog(mob);
		// The remaining HP is handed back to the caller; this method does not assign it to the
		// mob.
		return mob.HP - dmgToMob;
	}

	public int TestDmg(MonsterUI mob)
	{
		int orgDmg = oriDmg;
		if(beforeAttr != null) {
			orgDmg = beforeAttr.ChangeDamage(oriDmg, mob);
		}
		return TestCalcDamage(orgDmg, mob);
	}

	/// <summary>
	/// Built after CalcDamage, so IsCritical reflects the roll just made for this mob.
	/// </summary>
	private void AddLog(MonsterUI mob)
	{
		ToMobDmg dmg;
		dmg.counterAtk = counterAtk;
		dmg.isCritical = IsCritical();
		dmg.dealDmg = dmgToMob;
		dmg.displayDmg = finalDmg;
		dmg.effectId = hurtEffectId;
		dmg.faith = dmgFaith;
		dmg.atkType = atkType;
		hurtLog.Add(mob, dmg);
	}

	public virtual void DisplayDmg()
	{
		foreach(KeyValuePair<MonsterUI,ToMobDmg> pair in hurtLog) {
			pair.Key.DisplayHurtHP(pair.Value);
		}
		
		// One sound plays per attack, not per mob, chosen by the most recent critical roll.
		if(IsCritical()) {
			SoundManager.Ins.Play(DataManager.Config.SEHeroCri);
		} else {
			SoundManager.Ins.Play(DataManager.Config.SEHeroAtk);
		}

	}
}

public class HeroFaithAtk : AtkToMob
{
	public HeroFaithAtk(HeroFaith dmgFaith, CharRace dmgRace, int dmg,
		AtkTargetCount targetCount = AtkTargetCount.ONE,
		HeroFaith targetFaith = HeroFaith.NONE,
		AtkToMobType atkType = AtkToMobType.FAITH)
		: base(dmgFaith, dmgRace, dmg, targetCount, targetFaith, atkType)
	{
	}

	protected override void CalcDamage(int inputDmg, MonsterUI mob)
	{
		finalDmg = TestCalcDamage(inputDmg, mob);
	}

	protected override int TestCalcDamage(int inputDmg, MonsterUI mob)
	{
		// Example with no card bonus: a target weak to dmgFaith gives 150%, so an input of 100
		// becomes 150, and Def 20 leaves 130 before the mob's reductions. The floor of 1 stops a
		// high Def from reducing damage to 0.
		float faithBonusPct = CalcFaithBonusPct(mob.Faith);
		int dmgAfterBonus = Mathf.RoundToInt(inputDmg * faithBonusPct / 100f);
		dmgAfterBonus = Mathf.Max(dmgAfterBonus - mob.Def, 1);
		return mob.ApplyDmgReduce(dmgAfterBonus, dmgFaith, dmgRace);
	}

	/// <summary>
	/// addPct raises only the weak-target bonus. The CardManager bonus applies to both the weak and
	/// the strong matchup, and any other matchup stays at 100%.
	/// </summary>
	protected float CalcFaithBonusPct(HeroFaith targetFaith, float addPct = 0f)
	{
		float faithBonusPct = 100f;
		if(targetFaith == Define.WeakFaithTo(dmgFaith)) {
			faithBonusPct = 150f + addPct + CardManager.Ins.FaithAddUpPct(dmgFaith);
		} else if(targetFaith == Define.StrongFaithTo(dmgFaith)) {
			faithBonusPct = 50f + CardManager.Ins.FaithAddUpPct(dmgFaith);
		}
		return faithBonusPct;
	}
}

public class HeroHPPercentAtk : AtkToMob
{
	public HeroHPPercentAtk(CharRace dmgRace, int hpPct,
			AtkTargetCount targetCount,	HeroFaith targetFaith)
		: base(HeroFaith.NONE, dmgRace, hpPct, targetCount, targetFaith, AtkToMobType.HP_PERCENT)
	{
	}

	protected override void CalcDamage(int inputDmg, MonsterUI mob)
	{
		finalDmg = TestCalcDamage(inputDmg, mob);
	}

	protected override int TestCalcDamage(int inputDmg, MonsterUI mob)
	{
		// Takes a percentage of the mob's current HP and ignores Def and reductions. 250 HP at 10
		// gives 25, while 5 HP at 10 gives 0.5, which floors to 0 and is raised to 1.
		float fDmg = (float)mob.HP * inputDmg / 100f;
		int dmgAfterBonus = Mathf.FloorToInt(fDmg);
		return Mathf.Max(dmgAfterBonus, 1);
	}
}

public class HeroNoFaithAtk : AtkToMob
{
	public HeroNoFaithAtk(CharRace dmgRace, int dmg,
		AtkTargetCount targetCount = AtkTargetCount.ONE,
		HeroFaith targetFaith = HeroFaith.NONE)
		: base(HeroFaith.NONE, dmgRace, dmg, targetCount, targetFaith, AtkToMobType.NO_FAITH)
	{
	}

	protected override void CalcDamage(int inputDmg, MonsterUI mob)
	{
		finalDmg = TestCalcDamage(inputDmg, mob);
	}

	protected override int TestCalcDamage(int inputDmg, MonsterUI mob)
	{
		// Same as HeroFaithAtk but with no faith multiplier, since the base receives NONE as
		// dmgFaith.
		int dmg = Mathf.Max(inputDmg - mob.Def, 1);
		return mob.ApplyDmgReduce(dmg, dmgFaith, dmgRace);
	}
}

public class HeroNormalAtk : HeroFaithAtk
{
	private HeroParam heroParam;
	private bool isCritical;
	public float criticalDmgAddPct = 0;

	public HeroNormalAtk(HeroParam heroParam)
		: base(heroParam.Faith, heroParam.CRace, heroParam.TimeAtk, heroParam.AtkMobCount, HeroFaith.NONE, AtkToMobType.NORMAL)
	{
		this.heroParam = heroParam;
	}

	~HeroNormalAtk()
	{
		heroParam = null;
	}

	public void Launch(int otherAtk)
	{
		// The base damage is rebuilt from the hero's current TimeAtk plus any extra, and the log
		// is emptied so the same mobs can be hit again.
		oriDmg = heroParam.TimeAtk + otherAtk;
		targetCount = heroParam.AtkMobCount;
		hurtLog.Clear();
	}

	public override bool IsCritical()
	{
		return isCritical;
	}

	protected override void CalcDamage(int inputDmg, MonsterUI mob)
	{
		// need to set before caclDamage
		ConditionHelper.LastNormalAtk = this;
        // Cleared for each hit and read only after the HERO_CRI_ATK event fires, so a listener can
        // raise it for this hit alone.
        criticalDmgAddPct = 0;

		float addAtkPct = heroParam.activeAuras.AddAtkPct(mob) + 100f;
		float addAtkPct2 = heroParam.passiveAuras.AddAtkPct(mob) + 100f;
		float faithBonusPct = CalcFaithBonusPct(mob.Faith, heroParam.Final(HeroParamDef.FAITH_ATK_PCT));
		// Example: input 200, active auras +10 (110), passive auras +0 (100) and faith 150 give
		// round(200*1.1*1.0*1.5) = 330.
		int dmgAfterBonus = Mathf.RoundToInt(inputDmg * addAtkPct / 100f * addAtkPct2 / 100f * faithBonusPct / 100f);

		isCritical = heroParam.IsCritical();
		if(isCritical) {
			ConditionHelper.MakeCriHero = heroParam;
			EnumEventListener<PSNote>.Ins.Call(PSNote.HERO_CRI_ATK);					
			// With CRI_DMG_PCT 20 the multiplier is 1.7, so 330 becomes 561, and Def 61 then
			// leaves 500 before reductions.
			float criMultipleTimes = 1.5f + (heroParam.Final(HeroParamDef.CRI_DMG_PCT) + criticalDmgAddPct)/100f;
			dmgAfterBonus = Mathf.RoundToInt(dmgAfterBonus * criMultipleTimes);
		}
		finalDmg = Mathf.Max(dmgAfterBonus - mob.Def, 1);
		finalDmg = mob.ApplyDmgReduce(finalDmg, dmgFaith, dmgRace);

		// Adds the computed hit, not the amount capped at the mob's HP.
		heroParam.RoundDealAtk += finalDmg;
	}

	protected override int TestCalcDamage(int inputDmg, MonsterUI mob)
	{
		// Uses the same formula but rolls no critical and leaves ConditionHelper, events and
		// RoundDealAtk alone.
		float addAtkPct = heroParam.activeAuras.AddAtkPct(mob) + 100f;
		float addAtkPct2 = heroParam.passiveAuras.AddAtkPct(mob) + 100f;
		float faithBonusPct = CalcFaithBonusPct(mob.Faith, heroParam.Final(HeroParamDef.FAITH_ATK_PCT));
		int dmgAfterBonus = Mathf.RoundToInt(inputDmg * addAtkPct / 100f * addAtkPct2 / 100f * faithBonusPct / 100f);
		
		dmgAfterBonus = Mathf.Max(dmgAfterBonus - mob.Def, 1);
		return mob.ApplyDmgReduce(dmgAfterBonus, dmgFaith, dmgRace);
	}

	public override void DisplayDmg()
	{
		base.DisplayDmg();
    }
}

public class HeroRealAtk : AtkToMob
{
	public HeroRealAtk(int dmg,
		AtkTargetCount targetCount = AtkTargetCount.ONE,
		HeroFaith targetFaith = HeroFaith.NONE)
		: base(HeroFaith.NONE, CharRace.NO_CARE, dmg, targetCount, targetFaith, AtkToMobType.REAL)
	{
	}

	protected override void CalcDamage(int inputDmg, MonsterUI mob)
	{
		// Skips Def, faith and ApplyDmgReduce; only the HP cap in CalcMobHp still applies.
		finalDmg = inputDmg;
	}

	protected override int TestCalcDamage(int inputDmg, MonsterUI mob)
	{
		return inputDmg;
	}
}
