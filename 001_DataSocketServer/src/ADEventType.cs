/// <summary>
/// Lists ad event kinds; numbering starts at 1, so 0 is not a member.
/// </summary>
public enum ADEventType
{
	Stage = 1,
	Sweep = 2,
}
