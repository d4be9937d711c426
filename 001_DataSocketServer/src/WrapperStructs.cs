/*
 * Declares plain data structs: an animation event context, a farm record with string dates, a
 * mission id pair and a party of five id lists.
 */
using System.Collections.Generic;

public struct EventContext
{
	public int controllerId;
	public int layer;
	public int stateHash;
	public int tagHash;
	public MecanimEvent current;
}

public struct FarmPacket
{
	public int id;
	public int worker;
	public int item;
	public int count;
	public int state;
	public string createDate;
	public string expireDate;
}

public struct MissionPair
{
	public int id;
	public int template;
}

public struct PartyPacket
{
	public List<int> slot1;
	public List<int> slot2;
	public List<int> slot3;
	public List<int> slot4;
	public List<int> slot5;
}
