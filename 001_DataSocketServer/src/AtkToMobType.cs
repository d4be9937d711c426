/// <summary>
/// Declares a callback that receives an AtkToMob, and attack kinds whose values are separate bit
/// flags.
/// </summary>
public delegate void AtkToMobCallback( AtkToMob atk );
public enum AtkToMobType {
    NORMAL = 1,
    FAITH = 2,
    NO_FAITH = 4,
    HP_PERCENT = 8,
    REAL = 16,
}
