/// <summary>
/// Bomb image conditions: none plus four icons, numbered 0 through 4.
/// </summary>
public enum BombImageCondition {
    NONE,
    SWORD,
    GIFT,
    CLOCK, 
    HEART, 
}
