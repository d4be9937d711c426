/*
 * Declares monster enums for auras, AI notes, actions and timing, a buff icon description and a
 * damage record.
 */
using UnityEngine;

public enum MobAuraType
{
    DELAY_ROUND,
    POISON,
    LEECH,
    AMPLIFY_DAMAGE,
    CONFUSION,
    BREAK_ARMOR,
    ATK_PCT_UP,
    DMG_REDUCE,
    LEEH_HERO_HP,
    MINUS_QI,
    MINUS_TAP_TIME,
    TRANS_UNO_COLOR,
    TRANS_UNO_IMAGE,
    ATK_PCT_DOWN,
    COUNTER_ATTACK,
    CAST_SILENCE,
    FAITH_SHIELD,
    RACE_SHIELD,
    LOCK_HP,
    SELF_BOMB,
    HEAVY_ATK,
    HEAL,
    /// <summary>
    /// LENGTH is 22, the count of auras above it.
    /// </summary>
    LENGTH,

}
public enum MobAINote
{
    HP_CHANGE,
    BE_CRITICALED,
    AFTER_ATTACK,
    USE_ITEM_COUNT,
    USE_SKILL_COUNT,
    NEVER_TRIGGER,
}
public enum MonsterAction { BORN, IDLE, ATTACK, DIE, STOP }
public enum PassiveIndexUsage
{
    Passive,
    Support,
    Both
}

public enum MobReactionTiming
{
    EACH_ROUND,
    INSTANT,
}

public enum MobActionUsage
{
    ALL_IN,
    ORDERED,
    RANDOM,
}

[System.Serializable]
public struct MobBuffDescribe
{
    public MobAuraType type;
    [StaticSprite("Assets/AssetBundleData/Atlas/Buff.prefab")]
    public string spriteName;
}

/// <summary>
/// dealDmg and displayDmg are separate fields, so the two can hold different values.
/// </summary>
public struct ToMobDmg
{
    public bool counterAtk;
    public bool isCritical;
    public int dealDmg;
    public int displayDmg;
    public int effectId;
    public HeroFaith faith;
    public AtkToMobType atkType;
}
