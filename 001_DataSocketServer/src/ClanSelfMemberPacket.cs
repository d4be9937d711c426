/*
 * Clan member packet holding guild ids and a name, apply and use-count lists, dedication totals, a
 * leave date kept as a string, and a status.
 */
using System.Collections.Generic;

public struct ClanSelfMemberPacket
{
	public int guild;
	public int guild_temp;
	public string guild_temp_name;
	public List<int> guild_apply;
	public int dedication_week;
	public int dedication_total;
	public List<int> useCount;
	public string leave_date;
	public ClanMemberStatus status;
}
