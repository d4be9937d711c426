/*
 * Serializable gate data: GateData keeps a list of StagePacket, and GateRecord holds a gate's best
 * score and distance, flagging itself dirty whenever MaxScore is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GateRecord
{
    public int id;
    public int maxScore;
    public Vector2 maxDistance;
    public bool dirty;

    public int MaxScore
    {
        get { return maxScore; }
        set
        {
            maxScore = value;
            dirty = true;
        }
    }
}

[Serializable]
public class GateData : ProtectData {

    public List<StagePacket> gates = new List<StagePacket>();
}
