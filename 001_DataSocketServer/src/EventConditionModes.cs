/// <summary>
/// Six comparison modes, from Equal (0) through LessEqualThan (5).
/// </summary>
public enum EventConditionModes {
    Equal,
    NotEqual,
    GreaterThan,
    LessThan,
    GreaterEqualThan,
    LessEqualThan,
}
