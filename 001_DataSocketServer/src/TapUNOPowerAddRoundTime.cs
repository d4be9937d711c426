/*
 * Fires TIMER_PLUS with time on each matching tap, leaving the timer change to that event's
 * listeners.
 */
using CmdType = CmdDefine.CmdType;

public class TapUNOPowerAddRoundTime : TapUNOPowerAura
{
    public float time;

    public TapUNOPowerAddRoundTime() {}

    protected override void FitExecute()
    {
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.TIMER_PLUS, time);		
    }

    public override bool IsBuff()
    {
        return time > 0f;
    }

}
