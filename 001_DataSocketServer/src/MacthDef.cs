/*
 * Declares enums for card states, match phases, directions and reward periods, a reward config,
 * and animation event parameter types.
 */
using UnityEngine;

public enum MatchCardStat
{
    Show,
    Hide,
    Take,
}
public enum MatchPhase
{
    Init,
    Memory,
    Play,
    Pause,
    Item,
    Resume,
    End,
    GiveUp,

}
public enum MatchDirection
{
    None,
    Up,
    Down,
    Left,
    Right,
}
public enum MatchRewardType
{
    Day,
    Week,
}
/// <summary>
/// Pairs a score with a gift id.
/// </summary>
[System.Serializable]
public struct MatchRewardConfig
{ 
    public int score;
    public int giftID;
}

public enum MecanimEventParamTypes
{
    None,
    Int32,
    Float,
    String,
    Boolean,
}

public enum MecanimEventEmitTypes
{
    Default,
    Upwards,
    Broadcast,
}

public enum EventConditionParamTypes
{
    Int,
    Float,
    Boolean,
}
