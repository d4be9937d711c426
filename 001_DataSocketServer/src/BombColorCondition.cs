/// <summary>
/// Bomb color conditions: none, same faith, four colors and FOUR, numbered 0 to 6.
/// </summary>
public enum BombColorCondition {
    NONE,
    SAME_FAITH,
    RED, 
    GREEN, 
    BLUE, 
    YELLOW, 
    FOUR,
}
