using System;

/// <summary>
/// A mini-game's best score today and the score stacked over the week.
/// </summary>
[Serializable]
public class PlayGroundScore
{
    public PlayGroundType gameType;
    public int dailyMax;
    public int stack;
}
