/*
 * Base for effects that react to the team being hit: Begin subscribes HurtHandler to
 * PSNote.AFTER_HURT, End unsubscribes it, and each notification runs DoSomething.
 */
using UnityEngine;
using CmdType = CmdDefine.CmdType;

/// <summary>
/// <remarks>override <see cref="DoSomething" />, to add hurt special effect</remarks>
/// </summary>
public abstract class HurtAura : TeamAura
{
    protected HurtAura() { }

    protected abstract void DoSomething();

    /// <summary>
    /// Adapts DoSomething to the event's handler signature; the event arguments are ignored.
    /// </summary>
    void HurtHandler(params object[] objs)
    {
        DoSomething();
    }

    protected override void Begin()
    {
        EnumEventListener<PSNote>.Ins.WriteNote(PSNote.AFTER_HURT, HurtHandler);
    }

    protected override void End()
    {
        EnumEventListener<PSNote>.Ins.EraseNote(PSNote.AFTER_HURT, HurtHandler);
    }

}
