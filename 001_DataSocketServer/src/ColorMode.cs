/// <summary>
/// Two color modes; LENGTH comes last and equals their count, 2.
/// </summary>
public enum ColorMode
{
	NORMAL,
	COLOR_WEAKNESS,
	LENGTH,
}
