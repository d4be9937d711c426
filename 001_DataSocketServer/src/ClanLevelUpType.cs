/// <summary>
/// Three clan level-up targets: hall, mission and roulette, numbered 0 to 2.
/// </summary>
public enum ClanLevelUpType
{
	HALL,
	MISSION,
	ROULETTE,
}
