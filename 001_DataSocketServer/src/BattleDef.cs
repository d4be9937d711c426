/// <summary>
/// Declares battle enums: explode and move kinds, value kinds, playground types, result progress
/// steps, UI effect timings, card colors and powers, and two long lists of event notes. There are
/// no methods, so nothing ties these together here. Each enum is a set of named integers.
/// </summary>
public enum ExplodeCondition
{
    SAME_COLOR,
    SAME_IMAGE,
}

public enum MagicType
{
    Value,
    Percent,
}

/// <summary>
/// Same two-way split as MagicType, but a separate type, so converting between them needs an
/// explicit cast.
/// </summary>
public enum ValueType
{
    NUMBER,
    PERCENT,
}

public enum MemberExistOP
{
    INCLUDE,
    EXCLUDE,
}

public enum MoveType
{
    REGULAR,
    CIRCLE,
    EIGHT,
    FLOWER,
    BEZIER_CURVE,
    FLY_OBJECT,
}

public enum PlayGroundType
{
    Match,
    MagicPlane,
    Pray,
    /// <summary>
    /// Max sits after the three real members, so its value 3 equals their count.
    /// </summary>
    Max,
}

public enum PluginEnum
{
    CHECK_FOUR_COLOR,
    HERO_TIMER,
}

public enum ResultProgress
{
    NONE,
    SHOW_EXP,
    SHOW_LEVEL,
    SHOW_TP,
    SHOW_MAX_TP,
    SHOW_GAME_COIN,
    SHOW_ITEM,
    END,
}

public enum UIEffectTiming
{
    TAP_CARD,
    BOMB,
    FEVER,
    PERFECT,
    WARNING,
    HEAL,
    SP_FULL,
    QI_FULL,
    UNO_CARD_CHANGE,
    GOOD,
    GREAT,
    ADD_QI,
}

public enum UNOBad
{
    NOT_BAD,
    ROUND_ENDER,
    FIRE_HP,
    NO_CALC,
}

/// <summary>
/// RED, GREEN, BLUE and YELLOW are single bits 1, 2, 4 and 8, so FOUR = 15 is all four combined
/// (1|2|4|8), and DONT_CARE = 0 has no bit set.
/// </summary>
public enum UNOColor
{
    RED = 1,
    GREEN = 2,
    BLUE = 4,
    YELLOW = 8,
    FOUR = 15,
    DONT_CARE = 0,
}

public enum UNOPower
{
    UNO_SWORD,
    UNO_GIFT,
    UNO_CLOCK,
    UNO_HEART,
    /// <summary>
    /// LENGTH equals 4, the count of the powers above it; DONT_CARE follows at 5 and lies outside
    /// that range.
    /// </summary>
    LENGTH,
    DONT_CARE,
}

/// <summary>
/// Members take implicit values in declaration order from 0, so inserting one in the middle
/// renumbers every later member.
/// </summary>
public enum PSNote
{
    BEGIN_GAME,
    BEGIN_ROUND,
    END_ROUND,
    BEGIN_PHASE_ONE,
    PASS_PHASE_ONE,
    DO_PERFECT_ACTION,
    TAP_CARD,
    BEFORE_HERO_ATTACK,
    HERO_CRI_ATK,
    BEFORE_HURT,
    AFTER_HURT,
    QI_CHANGE,
    HEAL_OVERFLOW,
    PHASE_ONE_CREATED,
    AFTER_HERO_ATTACK,
    HP_CHANGE,
    COLLECT_FOUR_COLOR,
    USE_BOMB,
    AFTER_TAP_CARD,
    COLLECT_COLOR_IN_ROW,
    BEFORE_TIMER_INITIAL,
    TAP_UNO_SWORD,
    TAP_UNO_GIFT,
    TAP_UNO_CLOCK,
    TAP_UNO_HEART,
    COLLECT_IMAGE_IN_ROW,
    BEFORE_HURT_APPLY_TO_HP_SHIELD,
    COLLECT_COLOR_IN_ROW_EX,
    COLLECT_IMAGE_IN_ROW_EX,
    TAP_IN_SERIES,
    TAP_IN_SET,
}

/// <summary>
/// Shares some names with PSNote but numbers them on its own: BEGIN_ROUND is 1 in PSNote and 6
/// here, so convert between them by name, never by integer.
/// </summary>
public enum WhatsUpNote
{
    PREPARE_ENV,
    LOAD_SCENE,
    LOAD_HERO,
    LOAD_PASSIVE_SKILL,
    HERO_WALK,
    ROUND_NEXT,
    BEGIN_ROUND,
    END_ROUND,
    BEGIN_TAP_PLAY,
    BEGIN_PHASE_TWO,
    TAP_CARD_PERFECT,
    PHASE_ONE_BREAK,
    TAP_CARD_FEVER,
    TIMES_UP,
    TIMER_START,
    TIMER_PAUSE,
    TIMER_CONTINUE,
    TIMER_STOP,
    TIMER_PLUS,
    SHOW_TIME_POWER_UP,
    DO_COMBO,
    CONSUME_UNO_CARD,
    SHOW_HERO_DAMAGE,
    HERO_ATTACK,
    HERO_TEAM_HURT,
    HERO_DIE,
    HERO_ENTER,
    MONSTER_ATTACK,
    PLAYER_WIN,
    PLAYER_LOSE,
    LOAD_ITEM_CARD,
    ADD_ITEM_CARD,
    USE_ITEM_CARD,
    CHANGE_PHASE_ONE_UNO_POWER,
    DO_SOMETHING_TO_PHASE_TWO_CARDS,
    MONSTER_STOP,
    MONSTER_IDLE,
    AURA_NEXT_ROUND,
    COUNT_CARD_IN_ROW,
    CAST_SKILL,
    BEGIN_NEWBIE,
    CHANGE_DECK,
    BEFORE_NEXT_WAVE,
    ENTER_NEXT_WAVE,
    SET_ITEM_CARD_MAX,
    BEFORE_HERO_ATTACK,
    BEFORE_PLAYER_WIN,
    OPEN_SKILL_DIALOG,
    CLICK_LAUNCH_SKILL,
    TAP_CARD_GOOD,
    TAP_CARD_GREAT,
    MOB_SKILL_CHANGE_DECK_TWO,
    ENABLE_SKILL,
    DISABLE_SKILL,
    DUMP_GAME,
    RESTORE_GAME,
    HERO_PLAY_EFFECT,
    ENSURE_DO_THING_TO_PHASE_ONE,
    CANCEL_DO_THING_TO_PHASE_ONE,
    RECOVER_PHASE_TWO,
    AUTO_TAP,
    REFRESH_UNO_CARD,
    RECOVER_CHECK_SKILL_ACTIVE,
    TIMER_PAUSE_BY_SKILL,
    TIMER_CONTINUE_BY_SKILL,
}
