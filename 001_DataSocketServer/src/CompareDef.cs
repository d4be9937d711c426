/// <summary>
/// Five comparison operators, from MORE_THAN (0) through EQUAL (4).
/// </summary>
public enum CompareDef {
    MORE_THAN,
    MORE_EQUAL_THAN,
    LESS_THAN,
    LESS_EQUAL_THAN,
    EQUAL,
}
