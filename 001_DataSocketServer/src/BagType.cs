/// <summary>
/// Lists three bag kinds, numbered 0 to 2 in order.
/// </summary>
public enum BagType
{
	NormalItem,
	RandomItem,
	StoneItem,
}
