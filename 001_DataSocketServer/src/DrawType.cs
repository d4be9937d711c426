/// <summary>
/// Three draw types: FP, COIN and SPECIAL, numbered 0 to 2.
/// </summary>
public enum DrawType
{
	FP,
	COIN,
	SPECIAL,
}
