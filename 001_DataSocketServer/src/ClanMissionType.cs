/// <summary>
/// Clan mission types; DONATE is set to 0 and the rest follow as 1 to 3.
/// </summary>
public enum ClanMissionType
{
	DONATE = 0,
	MONEY,
	STAGE,
	ITEM_CHAR_WEAPON,
}
