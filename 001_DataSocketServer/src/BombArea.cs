/// <summary>
/// Lists four bomb directions plus ALL, numbered 0 through 4.
/// </summary>
public enum BombArea {
	UP,
    LEFT,
	DOWM,
	RIGHT,
    ALL,
}
