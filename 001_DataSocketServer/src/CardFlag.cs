/// <summary>
/// Card flags use distinct powers of two, so they can be combined bitwise.
/// </summary>
public enum CardFlag {
    Active = 0x0001,
    Party = 0x0002,
    Combined = 0x0004,
    Lock = 0x0008,
    Garden = 0x0010,
    Room = 0x0020,
}
