/// <summary>
/// Clan member statuses, from NULL (0) through KICK (4) in order.
/// </summary>
public enum ClanMemberStatus
{
	NULL,
	INAPPLY,
	REJECT,
	NORMAL,
	KICK,
}
