/// <summary>
/// Four clan mission filters: star, race, type and faith, numbered 0 to 3.
/// </summary>
public enum ClanMissionFilter 
{
	STAR,
	RACE,
	TYPE,
	FAITH,
}
