/// <summary>
/// Serializable value kinds: constant, range random and curve, numbered 0 to 2.
/// </summary>
[System.Serializable]
public enum EVType {
    CONSTANT,
    RANGE_RANDOM,
    CURVE,
}
