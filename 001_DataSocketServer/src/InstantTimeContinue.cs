/*
 * A skill effect that broadcasts the skill timer-continue note and ignores its owner hero.
 */
using UnityEngine;

public class InstantTimeContinue : InstantEffect
{
    public InstantTimeContinue() { }

    public override void Execute(HeroParam owner)
    {
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.TIMER_CONTINUE_BY_SKILL);
    }
}
