/// <summary>
/// Enchant kinds; NONE is 0, then HP, HEAL, ATK and CRI are 1 to 4.
/// </summary>
public enum EnchantType {
    NONE = 0,
    HP,
    HEAL,
    ATK,
    CRI,
}
