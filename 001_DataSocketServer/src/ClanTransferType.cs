/// <summary>
/// Clan transfer actions: leader, change and remove, numbered 0 to 2.
/// </summary>
public enum ClanTransferType
{
	LEADER,
	CHANGE,
	REMOVE,
}
