/// <summary>
/// Two camps with values +1 and -1, which have opposite signs.
/// </summary>
public enum Camp {
    GOOD = 1,
    BAD = -1,
}
