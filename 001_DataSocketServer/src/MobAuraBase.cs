/*
 * Defines the effects (auras) that can sit on a mob, the ScriptableObject creators that build
 * auras from values set in the editor, and the serializable tracers that record an aura so it can
 * be rebuilt later. A creator's Create combines its fields with the owning MonsterUI and returns a
 * new MobAuraBase. An aura's MakeTracer records the mob's PosId and round count in a matching
 * tracer. Before saving, SaveRound copies the aura's current Round into its tracer; after loading,
 * Recover finds the mob by position, calls the subclass MakeAura and adds the result to that mob.
 * Each tracer stores exactly the values its aura constructor takes, so the two must change
 * together.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 燙傷效果
/// </summary>
public class Poinson : MobAuraBase
{
    /// <summary>
    /// Damage dealt on each Execute call; it is fixed at construction and copied unchanged into the
    /// tracer.
    /// </summary>
    private int dmg;
    private MonsterUI mob;
    private int hurtEffectId;

    /// <summary>
    /// Registered as POISON with no icon; effId selects the hurt effect shown on each hit and is
    /// kept so the tracer can pass it back.
    /// </summary>
    public Poinson(int activeRound, MonsterUI mob, int dmg, int effId) : base(MobAuraType.POISON, activeRound, string.Empty)
    {
        this.mob = mob;
        this.dmg = dmg;
        hurtEffectId = effId;
    }
    ~Poinson()
    {
        mob = null;
    }

    /// <summary>
    /// Each call builds a single-target attack with no faith for dmg, applies it to this aura's own
    /// mob, and only then displays the number.
    /// </summary>
    override public void Execute()
    {
        var atkInfo = new HeroRealAtk(dmg, AtkTargetCount.ONE, HeroFaith.NONE);
        atkInfo.hurtEffectId = hurtEffectId;
        mob.Hurt(atkInfo);

        atkInfo.DisplayDmg();
    }

    /// <summary>
    /// Uses the mob passed in rather than the stored field, together with the current activeRound;
    /// PoisonTracer.MakeAura later feeds these same values back into this class's constructor.
    /// </summary>
    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new PoisonTracer(mob.PosId, activeRound, dmg, hurtEffectId);
    }
}

/// <summary>
/// 讓Mob要等幾回合才能出動
/// </summary>
public class RoundDelay : MobAuraBase
{
    /// <summary>
    /// Keeps only the round count and no mob reference, so its tracer can rebuild it from
    /// activeRound alone.
    /// </summary>
    public RoundDelay(int actvieRound) : base(MobAuraType.DELAY_ROUND, actvieRound, string.Empty)
    {
    }

    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new RoundDelayTracer(mob.PosId, activeRound);
    }
}




/// <summary>
/// 怪物動力產生器
/// </summary>
public class MobAtkDownCreator : MobAuraCreator
{
    /// <summary>
    /// Percentage passed unchanged to MobAtkDown; nothing here limits its range.
    /// </summary>
    public int atkPct; //減攻擊比例

    public override MobAuraBase Create(int activeRound, MonsterUI auraOwner)
    {
        return new MobAtkDown(activeRound, auraOwner, atkPct, iconName);
    }
}

/// <summary>
/// 怪物動力產生器
/// </summary>
public class MobAtkUpCreator : MobAuraCreator
{
    public int atkPct; //增攻擊比例

    public override MobAuraBase Create(int activeRound, MonsterUI auraOwner)
    {
        return new MobAtkUp(activeRound, auraOwner, atkPct, iconName);
    }
}

/// <summary>
/// Base for editor assets that each produce one kind of aura. The asset only holds configuration,
/// and every Create call returns a new aura for the given round count and owner.
/// </summary>
public abstract class MobAuraCreator : ScriptableObject
{
    /// <summary>
    /// Sprite name picked from the Buff atlas in the editor; every creator in this file passes it
    /// through to the aura it builds.
    /// </summary>
    [StaticSpriteAttribute("Assets/AssetBundleData/Atlas/Buff.prefab")]
    public string iconName;

    public abstract MobAuraBase Create(int activeRound, MonsterUI auraOwner);
}

public class MobCastSilenceCreator : MobAuraCreator
{
    public override MobAuraBase Create(int activeRound, MonsterUI auraOwner)
    {
        return new MobCastSilenceAura(activeRound, iconName);
    }
}

public class MobCounterAttackCreator : MobAuraCreator
{
    public CounterDmgType counterType; //判斷反傷是反目標血量比例？還固定值？在哪個節點上判斷？
    public int counterPct; //反傷比例
    public List<AtkToMobType> counterAtkType; //被什麼方式攻擊時會反傷
    /// <summary>
    /// Combines the chosen attack types into one bit mask with OR, so the enum values act as flags.
    /// Duplicates change nothing and an empty list yields 0. For example, two types with values 1
    /// and 4 give a mask of 5. The list must not be null.
    /// </summary>
    public override MobAuraBase Create(int activeRound, MonsterUI auraOwner)
    {
        var atkTypeMask = 0;
        foreach(AtkToMobType type in counterAtkType)
        {
            atkTypeMask |= (int)type;
        }
        return new MobCounterAttackAura(activeRound, auraOwner, counterType, counterPct, atkTypeMask, iconName);
    }
}

/// <summary>
/// 減傷OAO
/// </summary>
public class MobDmgReduceCreator : MobAuraCreator
{
    /// <summary>
    /// The Range attribute only limits the value to 1–100 in the inspector; values assigned from
    /// code are not checked.
    /// </summary>
    [Range(1, 100)]
    public int reducePct;

    public override MobAuraBase Create(int activeRound, MonsterUI auraOwner)
    {
        return new MobDmgReduce(activeRound, auraOwner, reducePct, iconName);
    }
}
public class MobFaithShieldCreator : MobAuraCreator
{
    public List<HeroFaith> faiths;
    [Range(1, 100)]
    public int reducePct;

    public override MobAuraBase Create(int activeRound, MonsterUI auraOwner)
    {
        return new MobFaithShieldAura(activeRound, auraOwner, faiths, reducePct, iconName);
    }
}

public class MobHealCreator : MobAuraCreator
{
    public int point;
    public float hpPercent;

    /// <summary>
    /// The heal amount is fixed at creation as a flat point plus hpPercent of the owner's MaxHP,
    /// rounded. For example, point 10, hpPercent 20 and MaxHP 500 give 10 + 100 = 110. A later
    /// change to MaxHP does not alter an aura that already exists.
    /// </summary>
    public override MobAuraBase Create(int activeRound, MonsterUI auraOwner)
    {
        var addHp = point + Mathf.RoundToInt(auraOwner.MaxHP * hpPercent / 100);
        return new MobHealAura(activeRound, auraOwner, addHp, iconName);
    }
}

/// <summary>
/// 重擊User
/// </summary>
public class MobHeavyAtkCreator : MobAuraCreator
{
    /// <summary>
    /// Defaults for a new asset: double damage, one hit, and 0.5 between hits.
    /// </summary>
    public float atkMultiplier = 2f;
    public int atkTimes = 1;
    public float atkInterval = .5f;

    public override MobAuraBase Create(int activeRound, MonsterUI auraOwner)
    {
        return new MobHeavyAtkAura(activeRound, auraOwner, atkMultiplier, atkTimes, atkInterval, iconName);
    }
}

/// <summary>
/// 吸血
/// </summary>
public class MobLeechHeroHPCreator : MobAuraCreator
{
    [Range(1, 100)]
    public int leechPct;
    public override MobAuraBase Create(int activeRound, MonsterUI auraOwner)
    {
        return new MobLeechHeroHP(activeRound, auraOwner, leechPct, iconName);
    }
}

/// <summary>
/// 控制角色HP必須多於什麼比例
/// </summary>
public class MobLockHPCreator : MobAuraCreator
{
    public int lockPercent;

    /// <summary>
    /// Converts the percentage into an absolute amount from the owner's MaxHP; for example,
    /// lockPercent 30 with MaxHP 1000 gives maxDmg 300. Only that number reaches MobLockHPAura, so
    /// the aura keeps no owner and does not follow later MaxHP changes.
    /// </summary>
    public override MobAuraBase Create(int activeRound, MonsterUI auraOwner)
    {
        var maxDmg = Mathf.RoundToInt(lockPercent * auraOwner.MaxHP / 100f);
        return new MobLockHPAura(activeRound, maxDmg, iconName);
    }
}
/// <summary>
/// 減少玩家氣力
/// </summary>
public class MobMinusQiCreator : MobAuraCreator
{
    public int qiCount;

    /// <summary>
    /// Neither this aura nor its tracer keeps the owner; only the count and icon name are passed
    /// on.
    /// </summary>
    public override MobAuraBase Create(int activeRound, MonsterUI auraOwner)
    {
        return new MobMinusQiAura(activeRound, qiCount, iconName);
    }
}

/// <summary>
/// 減少user操做時間
/// </summary>
public class MobMinusTapTimeCreator : MobAuraCreator
{
    public float time;

    public override MobAuraBase Create(int activeRound, MonsterUI auraOwner)
    {
        return new MobMinusTapTimeAura(activeRound, time, iconName);
    }
}

/// <summary>
/// 種族傷害減免
/// </summary>
public class MobRaceShieldCreator : MobAuraCreator
{
    public List<CharRace> races;
    [Range(1, 100)]
    public int reducePct;

    public override MobAuraBase Create(int activeRound, MonsterUI auraOwner)
    {
        return new MobRaceShieldAura(activeRound, auraOwner, races, reducePct, iconName);
    }
}

/// <summary>
/// 自爆
/// </summary>
public class MobSelfBombCreator : MobAuraCreator
{
    public override MobAuraBase Create(int activeRound, MonsterUI auraOwner)
    {
        return new MobSelfBombAura(activeRound, auraOwner, iconName);
    }
}

/// <summary>
/// 改變UNO卡牌顏色
/// </summary>
public class MobTransUNOColorCreator : MobAuraCreator
{
    public List<UNOColor> from;
    public UNOColor to;

    /// <summary>
    /// The from list reaches the aura by reference, while MobTransUNOColorTracer makes its own copy
    /// when it records this aura.
    /// </summary>
    public override MobAuraBase Create(int activeRound, MonsterUI auraOwner)
    {
        return new MobTransUNOColorAura(activeRound, from, to, iconName);
    }
}

/// <summary>
/// 改UNO顏色，變換圖形，黑卡除外
/// </summary>
public class MobTransUNOImageCreator : MobAuraCreator
{
    public List<UNOPower> from;
    public UNOPower to;

    public override MobAuraBase Create(int activeRound, MonsterUI auraOwner)
    {
        return new MobTransUNOImageAura(activeRound, from, to, iconName);
    }
}

/// <summary>
/// 提升儲存資料的物件
/// </summary>
[System.Serializable]
public class AmplifyDamageTracer : MobAuraTracer
{
    public int dmgPct;
    public AmpDmgFunction fnt;
    public int effId;
    public List<AtkToMobType> ignoreAtk;//無效化名單

    /// <summary>
    /// XmlSerializer needs this parameterless constructor; it assigns the public fields after
    /// construction.
    /// </summary>
    public AmplifyDamageTracer() { }
    public AmplifyDamageTracer(int mobPosId, int activeRound, int dmgPct, AmpDmgFunction fnt, int effId, List<AtkToMobType> ignoreAtk) : base(mobPosId, activeRound, MobAuraType.AMPLIFY_DAMAGE, string.Empty)
    {
        this.dmgPct = dmgPct;
        this.fnt = fnt;
        this.effId = effId;
        // Copies the list so later edits to the caller's list do not reach the saved state; a null
        // argument throws ArgumentNullException.
        this.ignoreAtk = new List<AtkToMobType>(ignoreAtk);
    }
    ~AmplifyDamageTracer()
    {
        ignoreAtk.Clear();
        ignoreAtk = null;
    }
    /// <summary>
    /// Hands the tracer's own copy of ignoreAtk to the rebuilt aura.
    /// </summary>
    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new AmplifyDamage(activeRound, mob, dmgPct, fnt, effId, ignoreAtk);
    }
}

/// <summary>
/// 破甲
/// </summary>
public class BreakArmorTracer : MobAuraTracer
{
    public int reducePct;

    public BreakArmorTracer() { }
    /// <summary>
    /// Records string.Empty as the icon, and BreakArmor is rebuilt without any icon argument.
    /// </summary>
    public BreakArmorTracer(int mobPosId, int activeRound, int reducePct) : base(mobPosId, activeRound, MobAuraType.BREAK_ARMOR, string.Empty)
    {
        this.reducePct = reducePct;
    }
    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new BreakArmor(activeRound, mob, reducePct);
    }
}

/// <summary>
/// 混亂
/// </summary>
public class ConfusionTracer : MobAuraTracer
{
    public ConfusionTracer() { }
    public ConfusionTracer(int mobPosId, int activeRound) : base(mobPosId, activeRound, MobAuraType.CONFUSION, string.Empty)
    {
    }
    /// <summary>
    /// Confusion needs only the remaining rounds, so the mob argument goes unused.
    /// </summary>
    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new Confusion(activeRound);
    }
}

public class LeechTracer : MobAuraTracer
{
    public int dmg;
    public int effectId;
    public LeechTracer() { }
    /// <summary>
    /// Stores no icon name; dmg and effectId are the only values Leech needs besides the mob and
    /// the round count.
    /// </summary>
    public LeechTracer(int mobPosId, int activeRound, int dmg, int effectId) : base(mobPosId, activeRound, MobAuraType.LEECH, string.Empty)
    {
        this.dmg = dmg;
        this.effectId = effectId;
    }
    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new Leech(activeRound, mob, dmg, effectId);
    }
}

/// <summary>
/// 減攻
/// </summary>
public class MobAtkDownTracer : MobAuraTracer
{
    public int atkPct;

    public MobAtkDownTracer() { }
    public MobAtkDownTracer(int mobPosId, int activeRound, int atkPct, string iconName) : base(mobPosId, activeRound, MobAuraType.ATK_PCT_DOWN, iconName)
    {
        this.atkPct = atkPct;
    }

    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new MobAtkDown(activeRound, mob, atkPct, iconName);
    }
}

/// <summary>
/// 增攻
/// </summary>
public class MobAtkUpTracer : MobAuraTracer
{
    public int atkPct;

    public MobAtkUpTracer() { }
    public MobAtkUpTracer(int mobPosId, int activeRound, int atkPct, string iconName) : base(mobPosId, activeRound, MobAuraType.ATK_PCT_UP, iconName)
    {
        this.atkPct = atkPct;
    }

    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new MobAtkUp(activeRound, mob, atkPct, iconName);
    }
}



/// <summary>
/// Each XmlInclude names one concrete tracer, so XmlSerializer can write and read it through this
/// abstract type. A new tracer class has to be added here too, or serializing it as MobAuraTracer
/// fails.
/// </summary>
[System.Serializable]
[System.Xml.Serialization.XmlInclude(typeof(PoisonTracer))]
[System.Xml.Serialization.XmlInclude(typeof(MobCounterAttackTracer))]
[System.Xml.Serialization.XmlInclude(typeof(MobLockHPTracer))]
[System.Xml.Serialization.XmlInclude(typeof(MobHeavyAtkTracer))]
[System.Xml.Serialization.XmlInclude(typeof(MobLeechHeroHPTracer))]
[System.Xml.Serialization.XmlInclude(typeof(MobCastSilenceTracer))]
[System.Xml.Serialization.XmlInclude(typeof(MobDmgReduceTracer))]
[System.Xml.Serialization.XmlInclude(typeof(MobMinusTapTimeTracer))]
[System.Xml.Serialization.XmlInclude(typeof(MobMinusQiTracer))]
[System.Xml.Serialization.XmlInclude(typeof(RoundDelayTracer))]
[System.Xml.Serialization.XmlInclude(typeof(MobHealTracer))]
[System.Xml.Serialization.XmlInclude(typeof(MobFaithShieldTracer))]
[System.Xml.Serialization.XmlInclude(typeof(MobTransUNOColorTracer))]
[System.Xml.Serialization.XmlInclude(typeof(MobAtkUpTracer))]
[System.Xml.Serialization.XmlInclude(typeof(LeechTracer))]
[System.Xml.Serialization.XmlInclude(typeof(ConfusionTracer))]
[System.Xml.Serialization.XmlInclude(typeof(BreakArmorTracer))]
[System.Xml.Serialization.XmlInclude(typeof(MobRaceShieldTracer))]
[System.Xml.Serialization.XmlInclude(typeof(MobAtkDownTracer))]
[System.Xml.Serialization.XmlInclude(typeof(MobTransUNOImageTracer))]
[System.Xml.Serialization.XmlInclude(typeof(AmplifyDamageTracer))]
[System.Xml.Serialization.XmlInclude(typeof(MobSelfBombTracer))]
public abstract class MobAuraTracer
{
    /// <summary>
    /// Position of the owning mob, which Recover uses to find it again. Keeping a position rather
    /// than a MonsterUI reference leaves only plain fields to serialize.
    /// </summary>
    public int mobPosId;
    public MobAuraType auraType;
    /// <summary>
    /// Rounds left on the aura; SaveRound refreshes it, and MakeAura passes it back into the aura
    /// constructor.
    /// </summary>
    public int activeRound;
    public string iconName;

    /// <summary>
    /// Each subclass rebuilds its own aura type from its stored fields; if it returns null, Recover
    /// adds nothing.
    /// </summary>
    abstract protected MobAuraBase MakeAura(MonsterUI mob);

    /// <summary>
    /// Serializer constructor; int.MaxValue marks the position as unset until deserialization
    /// assigns the real value.
    /// </summary>
    public MobAuraTracer()
    {
        mobPosId = int.MaxValue;
    }

    public MobAuraTracer(int mobPosId, int activeRound, MobAuraType auraType, string iconName)
    {
        this.mobPosId = mobPosId;
        this.activeRound = activeRound;
        this.auraType = auraType;
        this.iconName = iconName;
    }

    /// <summary>
    /// Copies the aura's current Round so that a tracer made earlier reflects the rounds already
    /// spent; call it before the tracer is saved.
    /// </summary>
    public void SaveRound(MobAuraBase auraBase)
    {
        activeRound = auraBase.Round;
    }

    /// <summary>
    /// If no mob is found at mobPosId, nothing happens; otherwise the subclass aura is built and
    /// added. Nothing here checks for an aura already present, so calling this twice adds two.
    /// </summary>
    public void Recover()
    {
        var mob = MonsterTeam.Ins.GetMobByPos(mobPosId);
        if (null == mob) { return; }

        var aura = MakeAura(mob);
        if (null != aura)
        {
            mob.AddAura(aura);
        }
    }
}

/// <summary>
/// 沉默
/// </summary>
public class MobCastSilenceTracer : MobAuraTracer
{
    public MobCastSilenceTracer() { }
    public MobCastSilenceTracer(int mobPosId, int activeRound, string iconName) : base(mobPosId, activeRound, MobAuraType.CAST_SILENCE, iconName) { }

    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new MobCastSilenceAura(activeRound, iconName);
    }
}


public class MobCounterAttackTracer : MobAuraTracer
{
    public CounterDmgType counterType;
    public int counterPct;
    public int atkTypeMask;
    public MobCounterAttackTracer() { }
    /// <summary>
    /// atkTypeMask is the OR-combined mask from MobCounterAttackCreator, stored as a plain int.
    /// </summary>
    public MobCounterAttackTracer(int mobPosId, int activeRound, 
        CounterDmgType counterType, int counterPct, int atkTypeMask, string iconName) : base(mobPosId, activeRound, MobAuraType.COUNTER_ATTACK, iconName)
    {
        this.counterType = counterType;
        this.counterPct = counterPct;
        this.atkTypeMask = atkTypeMask;        
    }

    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new MobCounterAttackAura(activeRound, mob, counterType, counterPct, atkTypeMask, iconName);
    }
}

/// <summary>
/// 減傷
/// </summary>
public class MobDmgReduceTracer : MobAuraTracer
{
    public int reducePct;

    public MobDmgReduceTracer() { }
    public MobDmgReduceTracer(int mobPosId, int activeRound, int reducePct, string iconName) : base(mobPosId, activeRound, MobAuraType.DMG_REDUCE, iconName)
    {
        this.reducePct = reducePct;
    }

    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new MobDmgReduce(activeRound, mob, reducePct, iconName);
    }
}

public class MobFaithShieldTracer : MobAuraTracer
{
    public List<HeroFaith> faiths;
    public int reducePct;
    public MobFaithShieldTracer() { }
    public MobFaithShieldTracer(int mobPosId, int activeRound, List<HeroFaith> faiths, int reducePct, string iconName) : base(mobPosId, activeRound, MobAuraType.FAITH_SHIELD, iconName)
    {
        // The tracer keeps its own copy of the faith list, and that copy is handed to every aura
        // MakeAura builds.
        this.faiths = new List<HeroFaith>(faiths);
        this.reducePct = reducePct;
    }
    ~MobFaithShieldTracer()
    {
        faiths.Clear();
        faiths = null;
    }

    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new MobFaithShieldAura(activeRound, mob, faiths, reducePct, iconName);
    }
}

public class MobHealTracer : MobAuraTracer
{
    public int healHp;
    public MobHealTracer() { }
    public MobHealTracer(int mobPosId, int activeRound, int healHp, string iconName) : base(mobPosId, activeRound, MobAuraType.HEAL, iconName)
    {
        this.healHp = healHp;
    }

    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new MobHealAura(activeRound, mob, healHp, iconName);
    }
}

public class MobHeavyAtkTracer : MobAuraTracer
{
    public float atkMultiplier;
    public int atkTimes;
    public float atkInterval;

    public MobHeavyAtkTracer() { }
    /// <summary>
    /// Keeps all three timing values so the rebuilt aura attacks the same way as the one recorded.
    /// </summary>
    public MobHeavyAtkTracer(int mobPosId, int activeRound, float atkMulti, int atkTimes, float atkInterval, string iconName) : base(mobPosId, activeRound, MobAuraType.HEAVY_ATK, iconName)
    {
        atkMultiplier = atkMulti;
        this.atkTimes = atkTimes;
        this.atkInterval = atkInterval;
    }

    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new MobHeavyAtkAura(activeRound, mob, atkMultiplier, atkTimes, atkInterval, iconName);
    }
}

/// <summary>
/// 吸血
/// </summary>
public class MobLeechHeroHPTracer : MobAuraTracer
{
    public int leechPct;

    public MobLeechHeroHPTracer() { }
    public MobLeechHeroHPTracer(int mobPosId, int activeRound, int leechPct, string iconName) : base(mobPosId, activeRound, MobAuraType.LEEH_HERO_HP, iconName)
    {
        this.leechPct = leechPct;
    }
    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new MobLeechHeroHP(activeRound, mob, leechPct, iconName);
    }
}

/// <summary>
/// Mob血低於什麼值時，job的傷害會無效化
/// </summary>
public class MobLockHPTracer : MobAuraTracer
{
    /// <summary>
    /// An absolute damage amount already worked out from MaxHP when the aura was created, so the
    /// mob is not needed to rebuild it.
    /// </summary>
    public int maxDmg;

    public MobLockHPTracer() { }
    public MobLockHPTracer(int mobPosId, int activeRound, int maxDmg, string iconName) : base(mobPosId, activeRound, MobAuraType.LOCK_HP, iconName)
    {
        this.maxDmg = maxDmg;
    }

    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new MobLockHPAura(activeRound, maxDmg, iconName);
    }
}

/// <summary>
/// 減少玩家氣力
/// </summary>
public class MobMinusQiTracer : MobAuraTracer
{
    public int qiCount;

    public MobMinusQiTracer() { }
    public MobMinusQiTracer(int mobPosId, int activeRound, int qiCount, string iconName) : base(mobPosId, activeRound, MobAuraType.MINUS_QI, iconName)
    {
        this.qiCount = qiCount;
    }

    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new MobMinusQiAura(activeRound, qiCount, iconName);
    }
}

public class MobMinusTapTimeTracer : MobAuraTracer
{
    public float time;

    public MobMinusTapTimeTracer() { }
    public MobMinusTapTimeTracer(int mobPosId, int activeRound, float time, string iconName) : base(mobPosId, activeRound, MobAuraType.MINUS_TAP_TIME, iconName)
    {
        this.time = time;
    }

    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new MobMinusTapTimeAura(activeRound, time, iconName);
    }
}

public class MobRaceShieldTracer : MobAuraTracer
{
    public List<CharRace> races;
    public int reducePct;
    public MobRaceShieldTracer() { }
    public MobRaceShieldTracer(int mobPosId, int activeRound, List<CharRace> races, int reducePct, string iconName) : base(mobPosId, activeRound, MobAuraType.RACE_SHIELD, iconName)
    {
        // Copies the race list so later edits to the source list do not change the saved state.
        this.races = new List<CharRace>(races);
        this.reducePct = reducePct;
    }
    ~MobRaceShieldTracer()
    {
        races.Clear();
        races = null;
    }

    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new MobRaceShieldAura(activeRound, mob, races, reducePct, iconName);
    }
}

public class MobSelfBombTracer : MobAuraTracer
{
    public MobSelfBombTracer() { }
    public MobSelfBombTracer(int mobPosId, int activeRound, string iconName) : base(mobPosId, activeRound, MobAuraType.SELF_BOMB, iconName) { }

    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new MobSelfBombAura(activeRound, mob, iconName);
    }
}

public class MobTransUNOColorTracer : MobAuraTracer
{
    public List<UNOColor> from;
    public UNOColor to;

    public MobTransUNOColorTracer() { }
    public MobTransUNOColorTracer(int mobPosId, int activeRound, 
        List<UNOColor> from, UNOColor to, string iconName) : base(mobPosId, activeRound, MobAuraType.TRANS_UNO_COLOR, iconName)
    {
        // Copies from so later edits to the source list do not change the saved state; to is a
        // single value and is stored directly.
        this.from = new List<UNOColor>(from);
        this.to = to;
    }
    ~MobTransUNOColorTracer()
    {
        from.Clear();
        from = null;
    }

    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new MobTransUNOColorAura(activeRound, from, to, iconName);
    }
}

public class MobTransUNOImageTracer : MobAuraTracer
{
    public List<UNOPower> from;
    public UNOPower to;

    public MobTransUNOImageTracer() { }
    public MobTransUNOImageTracer(int mobPosId, int activeRound,
        List<UNOPower> from, UNOPower to, string iconName) : base(mobPosId, activeRound, MobAuraType.TRANS_UNO_IMAGE, iconName)
    {
        this.from = new List<UNOPower>(from);
        this.to = to;
    }
    ~MobTransUNOImageTracer()
    {
        from.Clear();
        from = null;
    }

    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new MobTransUNOImageAura(activeRound, from, to, iconName);
    }
}

public class PoisonTracer : MobAuraTracer
{
    public int dmg;
    public int effectId;
    public PoisonTracer() { }
    public PoisonTracer(int mobPosId, int activeRound, int dmg, int effectId) : base(mobPosId, activeRound, MobAuraType.POISON, string.Empty)
    {
        this.dmg = dmg;
        this.effectId = effectId;
    }
    /// <summary>
    /// Rebuilds a Poinson aura, which keeps the mob passed here as the target of its damage.
    /// </summary>
    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new Poinson(activeRound, mob, dmg, effectId);
    }
}

public class RoundDelayTracer : MobAuraTracer
{
    public RoundDelayTracer() { }
    public RoundDelayTracer(int mobPosId, int activeRound) : base(mobPosId, activeRound, MobAuraType.DELAY_ROUND, string.Empty)
    {
    }

    /// <summary>
    /// RoundDelay takes only the round count, so the mob argument goes unused.
    /// </summary>
    override protected MobAuraBase MakeAura(MonsterUI mob)
    {
        return new RoundDelay(activeRound);
    }
}
