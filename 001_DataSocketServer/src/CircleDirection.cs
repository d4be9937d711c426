/// <summary>
/// Rotation directions valued -1 and +1, so each can serve as a sign.
/// </summary>
public enum CircleDirection {
    CLOCKWISE = -1,
    COUNTER_CLOCKWISE = 1,
}
