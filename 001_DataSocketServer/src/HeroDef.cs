/// <summary>
/// Declares hero enums for actions, animations, auras, faiths, parameters and healing.
/// </summary>
public enum HeroAction
{
    WAIT,
    BORN,
    IDLE,
    WALK,
    ATTACK,
    HURT,
    DIE,
    SKILL,
}

public enum HeroAttackAnim
{
    ATTACK00,
    ATTACK01,
    ATTACK02,
}

public enum HeroAuraType
{
    PASSIVE,
    AGGRESSIVE,
}

public enum HeroFaith
{
    RED,
    GREEN,
    BLUE,
    YELLOW,
    /// <summary>
    /// LENGTH is 4, the count of faiths above it; NONE follows at 5.
    /// </summary>
    LENGTH,
    NONE,
}

public enum HeroParamDef
{
    MAX_HP,
    ATK,
    HEAL,
    CRI_PCT,
    CRI_DMG_PCT,
    FAITH_ATK_PCT,
    TIME,
    ANGER,
    LENGTH,
}

public enum HeroSkillAnim
{
    SKILL_TO_UI,
    SKILL_TO_HERO,
    SKILL_TO_ENEMY,
    SKILL_ATK_6_TIMES,
    SKILL_ATK_7_TIMES,
    SKILL_TO_ENEMY_PART1,
    SKILL_TO_ENEMY_PART2,
    SKILL_TO_ENEMY_PART2_FOR94,
}

public enum HealDisplayType
{
    INSTANT,
    LATE,
}

public enum HealFrom
{
    SELF,
    TEAM,
}

public enum HealPower
{
    BASE,
    TOTAL,
}

public enum FaithDef
{
    FAITH_1,
    FAITH_2,
    FAITH_3,
    FAITH_4,
    MAX,
}

public enum ParamDef
{
    MAX_HP,
    ATK,
    HEAL,
    CRT,
    CRT_DMG,
    TIME,
    ANGER,
    /// <summary>
    /// MAX is 7. Lacking FAITH_ATK_PCT, this enum numbers shared names unlike HeroParamDef: TIME is
    /// 6 there and 5 here.
    /// </summary>
    MAX,
}

public enum ParamType
{
    MAX,
    CURRENT,
}
