/// <summary>
/// Draw counts: ONE, TEN and AGAIN, numbered 0 to 2.
/// </summary>
public enum DrawNum
{
	ONE,
	TEN,
	AGAIN,
}
