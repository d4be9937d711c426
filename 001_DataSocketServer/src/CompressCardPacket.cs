/*
 * Card packet that holds an int list and a list of int lists.
 */
using System.Collections.Generic;

public struct CompressCardPacket
{
    public List<int> c;
    public List<List<int>> d;
}
