/*
 * Gift packet with an int list, a string list, a nested int list and one string.
 */
using System.Collections.Generic;

public struct CompressGiftPacket
{
    public List<int> c;
    public List<string> d;
	public List<List<int>> t;
	public string e;
}
