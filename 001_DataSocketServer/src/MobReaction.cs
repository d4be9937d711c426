using System;
using System.Collections.Generic;

/// <summary>
/// An act the monster answers an AI note with, when every condition holds: at once (INSTANT) or
/// in its next round (EACH_ROUND).
/// </summary>
[Serializable]
public class MobReaction
{
    public DesName talkMsg;
    public MobAINote trigger;
    public MobReactionTiming timing;
    public List<MobCondition> conds;
    public MobAction action;
}
