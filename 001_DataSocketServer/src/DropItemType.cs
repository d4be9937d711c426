/// <summary>
/// Three drop item kinds: normal item, enchant stone and cash, numbered 0 to 2.
/// </summary>
public enum DropItemType
{
	NORMAL_ITEM,
	ENCHANT_STONE,
	CASH,
}
