/*
 * Clan resource packet that holds an int money value and a list of ints.
 */
using System.Collections.Generic;

public struct ClanGuildResourcePacket
{
	public int money;
	public List<int> sub;
}
