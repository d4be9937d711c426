/*
 * Publishes its action on ENSURE_DO_THING_TO_PHASE_ONE when it begins and withdraws it on
 * CANCEL_DO_THING_TO_PHASE_ONE when it ends.
 */
using CmdType = CmdDefine.CmdType;

public class UNOPhaseOneDoThingAura : TeamAura
{

    public UNODoSomething thing;

    public UNOPhaseOneDoThingAura() {}

    protected override void Begin()
    {
        // With no action set, both events are skipped.
        if (thing != null)
        {
            EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.ENSURE_DO_THING_TO_PHASE_ONE, thing);
        }
    }

    protected override void End()
    {
        if (thing != null)
        {
            EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.CANCEL_DO_THING_TO_PHASE_ONE, thing);
        }
    }

    public override bool IsBuff()
    {
        return false;
    }

}
