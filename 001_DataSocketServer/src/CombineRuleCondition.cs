/// <summary>
/// Combine rule conditions, from NONE (0) through ID (6) in order.
/// </summary>
public enum CombineRuleCondition {
    NONE,
    COMBINETIMES,
    ATTRIBUTE,
    CHARACTER,
    RACE,
    CLASS,
    ID,
}
