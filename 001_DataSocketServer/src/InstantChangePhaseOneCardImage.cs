/*
 * Sends a non-strong transform to m_image with the CHANGE_PHASE_ONE_UNO_POWER note for its
 * listeners.
 */
using UnityEngine;

public class InstantChangePhaseOneCardImage : InstantEffect {
    public UNOPower m_image;

    public override void Execute(HeroParam owner) {
        UNODoSomething trans = new UNOTransPower(m_image, false);
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.CHANGE_PHASE_ONE_UNO_POWER, trans);
    }
}
