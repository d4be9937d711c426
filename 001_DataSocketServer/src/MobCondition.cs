/*
 * Conditions that a mob checks against battle state, each a ScriptableObject whose IsFit answers
 * true or false for a given mob, plus the builder that attaches plug components to a mob. Most
 * conditions read a counter or stat and pass it, with a threshold and a CompareDef, to
 * ConditionHelper.IsFit. PlayerUseTime needs setup first: OpenPlugin asks the mob's plug builder
 * for a MOB_TIMER plug, MonsterPlugBuilder.InitTimer configures it and stores it on the mob, and
 * only after that can IsFit return true.
 */
using UnityEngine;

/// <summary>
/// 狀態成立與否的物件，如果你要寫一個新狀態成立條件，請繼承此類別
/// </summary>
public abstract class MobCondition : ScriptableObject
{
    /// <summary>
    /// Called with the mob that owns the condition; several subclasses ignore it and read shared
    /// battle state instead.
    /// </summary>
    public abstract bool IsFit(MonsterUI mob);

    /// <summary>
    /// Hook for conditions that need a component on the mob before IsFit can give a useful answer;
    /// the default does nothing.
    /// </summary>
    public virtual void OpenPlugin(MonsterUI mob) { }
}

//-------------------------------------------------------
public class CardComboCount : MobCondition
{
    public int threshold;
    public CompareDef compare;

    public override bool IsFit(MonsterUI mob)
    {
        // Compares the current AP value from BattleData, which is shared battle state rather than
        // anything on the mob.
        return ConditionHelper.IsFit(BattleData.Ins.Cur(BStat.AP), threshold, compare);
    }
}

public class CardFaithCount : MobCondition
{
    public FaithSelector selector;
    public int threshold;
    public CompareDef compare;

    public override bool IsFit(MonsterUI mob)
    {
        // The selector works out which faith to count from the mob's own faith; normal and strong
        // hits of that faith are then added together.
        var faith = selector.GetFaith(mob.Faith);
        int faithCount = BattleFormula.Ins.NormalHitCount(faith)
            + BattleFormula.Ins.StrongHitCount(faith);
        return ConditionHelper.IsFit(faithCount, threshold, compare);
    }
}

public class CardStrongAppeared : MobCondition
{
    public override bool IsFit(MonsterUI mob)
    {
        return ConditionHelper.StrongCardAppear;
    }
}

public class CardStrongFaithCount : MobCondition
{
    public FaithSelector selector;
    public int threshold;
    public CompareDef compare;

    public override bool IsFit(MonsterUI mob)
    {
        var faith = selector.GetFaith(mob.Faith);
        int faithCount = BattleFormula.Ins.StrongHitCount(faith);
        return ConditionHelper.IsFit(faithCount, threshold, compare);
    }
}

/// <summary>
/// Mob是否受擊暴
/// </summary>
public class MobBeCritical : MobCondition
{
    public override bool IsFit(MonsterUI mob)
    {
        return mob.IsCrited;
    }
}


public class MobDead : MobCondition
{
    public override bool IsFit(MonsterUI mob)
    {
        // Ignores the mob argument and is true when any mob on the team is dead.
        return MonsterTeam.Ins.AnyMobDead;
    }
}

/// <summary>
/// 此物件的HP百分率是否成立
/// </summary>
public class MobHPPercent : MobCondition
{
    [Range(1, 100)]
    public int percent;
    public CompareDef compare;

    public override bool IsFit(MonsterUI mob)
    {
        // Scaled to 0–100 in float; for example, HP 250 of MaxHP 1000 gives 25. A MaxHP of 0 gives
        // infinity or NaN instead of an exception.
        float hpPercent = mob.HP * 100f / mob.MaxHP;
        return ConditionHelper.IsFit(hpPercent, percent, compare);
    }
}

/// <summary>
/// 玩家出了幾個什麼屬性的角色
/// </summary>
public class PlayerFaithCount : MobCondition
{
    public FaithSelector selector;
    public int threshold;
    public CompareDef compare;

    public override bool IsFit(MonsterUI mob)
    {
        // Counts every hero in play whose faith equals the one the selector derives from the mob's
        // faith.
        var faith = selector.GetFaith(mob.Faith);
        var all = BattleData.Ins.AllHero;
        int faithCount = 0;
        foreach (var hero in all)
        {
            if (hero.Faith == faith) { ++faithCount; }
        }
        return ConditionHelper.IsFit(faithCount, threshold, compare);
    }
}

/// <summary>
/// 玩家hp百分率是否成立
/// </summary>
public class PlayerHPPercent : MobCondition
{
    [Range(1, 100)]
    public int percent;
    public CompareDef compare;

    public override bool IsFit(MonsterUI mob)
    {
        // Rate is multiplied by 100 so it is on the same scale as percent.
        float hpPercent = BattleData.Ins.Rate(BStat.HP) * 100;
        return ConditionHelper.IsFit(hpPercent, percent, compare);
    }
}

/// <summary>
/// 玩家HP點數是否成立
/// </summary>
public class PlayerHPPoint : MobCondition
{
    public int hpPoint;
    public CompareDef compare;

    public override bool IsFit(MonsterUI mob)
    {
        return ConditionHelper.IsFit(BattleData.Ins.Cur(BStat.HP)
            , hpPoint, compare);
    }
}

public class PlayerHasBuff : MobCondition
{
    public override bool IsFit(MonsterUI mob)
    {
        return BattleData.Ins.PlayerHasBuff();
    }
}

/// <summary>
/// 玩家出了幾種族
/// </summary>
public class PlayerRaceCount : MobCondition
{
    public CharRace race;
    public int threshold;
    public CompareDef compare;

    public override bool IsFit(MonsterUI mob)
    {
        var all = BattleData.Ins.AllHero;
        int raceCount = 0;
        foreach (var hero in all)
        {
            if (hero.CRace == race) { ++raceCount; }
        }
        return ConditionHelper.IsFit(raceCount, threshold, compare);
    }
}

/// <summary>
/// 玩家出了幾個職業
/// </summary>
public class PlayerTypeCount : MobCondition
{
    public CharType type;
    public int threshold;
    public CompareDef compare;

    public override bool IsFit(MonsterUI mob)
    {
        var all = BattleData.Ins.AllHero;
        int typeCount = 0;
        foreach (var hero in all)
        {
            if (hero.CType == type) { ++typeCount; }
        }
        return ConditionHelper.IsFit(typeCount, threshold, compare);
    }
}

/// <summary>
/// 玩家想幾秒鐘時會故意丟空
/// </summary>
public class PlayerUseTime : MobCondition
{
    public bool moreThan;
    public float threshold;

    /// <summary>
    /// The threshold is boxed as a float, and InitTimer unboxes others[0] with a float cast, so the
    /// value passed here must stay a float.
    /// </summary>
    public override void OpenPlugin(MonsterUI mob)
    {
        mob.plugBuilder.AttachPlug(BattlePlugType.MOB_TIMER, new object[] { threshold });
    }

    public override bool IsFit(MonsterUI mob)
    {
        // False until OpenPlugin has led to a timer being stored on the mob.
        if (null == mob.plugTimer) { return false; }
        // With moreThan set, the condition holds once the timer has stopped running; without it,
        // the condition holds while the timer is still running.
        return mob.plugTimer.Running != moreThan;
    }
}

/// <summary>
/// 玩家回合內使用幾次道具
/// </summary>
public class RoundUseItemCount : MobCondition
{
    public int threshold;
    public CompareDef compare;

    public override bool IsFit(MonsterUI mob)
    {
        return ConditionHelper.IsFit(ConditionHelper.RoundUseItem, threshold, compare);
    }
}

/// <summary>
/// 玩家一個回合內使用幾次什麼屬性及種族的技能
/// </summary>
public class RoundUseSkillCount : MobCondition
{
    public int threshold;
    public CompareDef compare;

    public override bool IsFit(MonsterUI mob)
    {
        return ConditionHelper.IsFit(ConditionHelper.RoundUseSkill, threshold, compare);
    }
}

/// <summary>
/// 玩家至今回合數
/// </summary>
public class TotalRoundCount : MobCondition
{
    public int threshold;
    public CompareDef compare;

    public override bool IsFit(MonsterUI mob)
    {
        return ConditionHelper.IsFit(ConditionHelper.TotalRound, threshold, compare);
    }
}

/// <summary>
/// 玩家至今使用道具的次數
/// </summary>
public class TotalUseItemCount : MobCondition
{
    public int threshold;
    public CompareDef compare;

    public override bool IsFit(MonsterUI mob)
    {
        return ConditionHelper.IsFit(ConditionHelper.TotalUseItem, threshold, compare);
    }
}

/// <summary>
/// 玩家至今使用技能的次數
/// </summary>
public class TotalUseSkillCount : MobCondition
{
    public int threshold;
    public CompareDef compare;

    public override bool IsFit(MonsterUI mob)
    {
        return ConditionHelper.IsFit(ConditionHelper.TotalUseSkill, threshold, compare);
    }
}

/// <summary>
/// 當轉入下個MOB時重起算，目前的回合數
/// </summary>
public class WaveRoundCount : MobCondition
{
    public int round;
    public CompareDef compare;

    public override bool IsFit(MonsterUI mob)
    {
        return ConditionHelper.IsFit(ConditionHelper.WaveRound, round, compare);
    }
}

/// <summary>
/// 當轉入下個MOB時重起算，玩家回合內使用幾次道具
/// </summary>
public class WaveUseItemCount : MobCondition
{
    public int threshold;
    public CompareDef compare;

    public override bool IsFit(MonsterUI mob)
    {
        return ConditionHelper.IsFit(ConditionHelper.WaveUseItem, threshold, compare);
    }
}

/// <summary>
/// 當WaveUseItem為modVal的倍數時，回合結束時
/// </summary>
public class WaveUseItemMod : MobCondition
{
    public int modVal;

    public override bool IsFit(MonsterUI mob)
    {
        // The > 0 test keeps zero from counting as a multiple: with modVal 3, counts 3 and 6 fit
        // while 0 and 4 do not. modVal must not be 0, because integer modulo by zero throws.
        return ConditionHelper.WaveUseItem > 0 
            && (ConditionHelper.WaveUseItem % modVal) == 0;
    }
}

/// <summary>
/// 當轉入下個MOB時重起算，玩家一個回合內使用幾次什麼屬性及種族的技能
/// </summary>
public class WaveUseSkillCount : MobCondition
{
    public int threshold;
    public CompareDef compare;

    public override bool IsFit(MonsterUI mob)
    {
        return ConditionHelper.IsFit(ConditionHelper.WaveUseSkill, threshold, compare);
    }
}

/// <summary>
/// Mob核心(Plugin)產生器
/// </summary>
public class MonsterPlugBuilder : PlugBuilder
{
    private MonsterUI mob;

    public MonsterPlugBuilder() { }
    /// <summary>
    /// Links builder and mob both ways. It must run before a MOB_TIMER plug is initialized, because
    /// InitTimer reads mob.
    /// </summary>
    public void SetOwner(MonsterUI mob)
    {
        this.mob = mob;
        mob.plugBuilder = this;
    }

    protected override void ClearAll()
    {
        mob = null;
    }

    protected override void RegistInitial()
    {
        // Registers InitTimer as the initializer for MOB_TIMER plugs.
        initialFunctions.Add(BattlePlugType.MOB_TIMER, InitTimer);
    }

    /// <summary>
    /// Expects a MonsterTimer on plugObj and a float in others[0]. It sets the timer's duration and
    /// owner, then stores the timer on the mob, where PlayerUseTime.IsFit reads it.
    /// </summary>
    private void InitTimer(GameObject plugObj, object[] others)
    {
        var plugTimer = plugObj.GetComponent<MonsterTimer>();
        plugTimer.totalTime = (float)others[0];
        plugTimer.Owner = mob;
        mob.plugTimer = plugTimer;
    }
}
