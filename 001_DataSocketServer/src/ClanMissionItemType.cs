/// <summary>
/// Seven clan mission item kinds, from ITEM (0) through SHOP (6).
/// </summary>
public enum ClanMissionItemType 
{
	ITEM,
	CHAR,
	WEAPON,
	COIN,
	TP,
	STAGE,
	SHOP,
}
