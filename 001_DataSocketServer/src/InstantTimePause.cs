/*
 * A skill effect that broadcasts the skill timer-pause note and ignores its owner hero.
 */
using UnityEngine;

public class InstantTimePause : InstantEffect
{
    public InstantTimePause() { }

    public override void Execute(HeroParam owner)
    {
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.TIMER_PAUSE_BY_SKILL);
    }
}
