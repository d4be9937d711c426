/*
 * Sends a TIMER_PLUS note carrying m_addValue to its listeners.
 */
using UnityEngine;

public class InstantAddRoundTime : InstantEffect {
    public float m_addValue;

    public override void Execute(HeroParam owner) {
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.TIMER_PLUS, m_addValue);
    }
}
