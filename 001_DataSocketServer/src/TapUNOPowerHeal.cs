/*
 * Heals healPoint each time a card of the matching power is tapped.
 */
using CmdType = CmdDefine.CmdType;

public class TapUNOPowerHeal : TapUNOPowerAura
{
    public int healPoint;

    public TapUNOPowerHeal() {}

    protected override void FitExecute()
    {
        BattleData.Ins.HealWithDisplayLater(healPoint);		
    }

    public override bool IsBuff()
    {
        return healPoint > 0;
    }

}
