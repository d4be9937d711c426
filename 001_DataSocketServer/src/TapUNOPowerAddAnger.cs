/*
 * Adds anger each time a card of the matching power is tapped.
 */
using CmdType = CmdDefine.CmdType;

public class TapUNOPowerAddAnger : TapUNOPowerAura
{
    public float anger;

    public TapUNOPowerAddAnger() {}

    protected override void FitExecute()
    {
        BattleData.Ins.AddAnger(anger);	
    }

    public override bool IsBuff()
    {
        return anger > 0f;
    }

}
