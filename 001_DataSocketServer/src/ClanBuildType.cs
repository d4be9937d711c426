/// <summary>
/// Three clan building kinds: mission, roulette and donate, numbered 0 to 2.
/// </summary>
public enum ClanBuildType 
{
	MISSION,
	ROULETTE,
	DONATE,
}
