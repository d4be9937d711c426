/// <summary>
/// Five character types; LENGTH comes last and equals that count, 5.
/// </summary>
public enum CharType {
    ATTACK,
    TANK,
    HEAL,
    TIME,
    SUPPORT,
    LENGTH,
}
