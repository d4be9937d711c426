/// <summary>
/// Serializable drop kinds: item, enchant, cash and game, numbered 0 to 3.
/// </summary>
[System.Serializable]
public enum DropType
{
	ITEM,
	ENCHANT,
	CASH,
	GAME,
}
