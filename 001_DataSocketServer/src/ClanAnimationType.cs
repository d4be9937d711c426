/// <summary>
/// Six clan animation kinds, numbered 0 through 5 in order.
/// </summary>
public enum ClanAnimationType 
{
	MAP,
	HALL,
	CREATE,
	DONATE,
	MISSION,
	ROULETTE,
}
