/*
 * Adds giftPoint of SP each time a card of the matching power is tapped.
 */
using CmdType = CmdDefine.CmdType;

public class TapUNOPowerAddGiftPoint : TapUNOPowerAura
{

    public int giftPoint;

    public TapUNOPowerAddGiftPoint() {}

    protected override void FitExecute()
    {
        BattleData.Ins.AddSP(giftPoint);		
    }

    public override bool IsBuff()
    {
        return giftPoint > 0;
    }

}
