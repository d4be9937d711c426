/*
 * Friend packet that holds one int list and one string list.
 */
using System.Collections.Generic;

public struct CompressFriendPacket
{
	public List<int> c;
	public List<string> d;
}
