/// <summary>
/// Five clan hall pages, from info to level-up, numbered 0 to 4.
/// </summary>
public enum ClanHallPage 
{
	INFO,
	MEMBER,
	MANAGE,
	APPLY,
	LEVELUP,
}
