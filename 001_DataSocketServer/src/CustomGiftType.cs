/// <summary>
/// Five custom gift kinds: coin, card, weapon, item and gift.
/// </summary>
public enum CustomGiftType
{
	COIN,
	CARD,
	WEAPON,
	ITEM,
	GIFT,
}
