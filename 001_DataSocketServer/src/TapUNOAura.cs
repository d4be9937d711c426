/*
 * Base for effects that react to card taps: CheckFit is subscribed to PSNote.AFTER_TAP_CARD from
 * Begin until End.
 */
using UnityEngine;

public abstract class TapUNOAura : TeamAura
{

    protected TapUNOAura() { }

    /// <summary>
    /// Runs once per tap notification; subclasses read the tapped card themselves.
    /// </summary>
    protected abstract void CheckFit(params object[] objs);

    protected override void Begin()
    {
        EnumEventListener<PSNote>.Ins.WriteNote(PSNote.AFTER_TAP_CARD, CheckFit);
    }

    protected override void End()
    {
        EnumEventListener<PSNote>.Ins.EraseNote(PSNote.AFTER_TAP_CARD, CheckFit);
    }

}
