/// <summary>
/// Clan member permissions: none, master and sub, numbered 0 to 2.
/// </summary>
public enum ClanMemberPermission
{
	NONE,
	MASTER,
	SUB,
}
