/*
 * Adds addPoint to BattleData.giftPointFromAura on Begin and subtracts it on End, so active auras
 * stack by sum; it counts as a buff only above zero.
 */
using CmdType = CmdDefine.CmdType;

public class GiftPointAura : TeamAura
{
    public int addPoint;

    public GiftPointAura() {}

    protected override void Begin()
    {
        BattleData.Ins.giftPointFromAura += addPoint;
    }

    protected override void End()
    {
        BattleData.Ins.giftPointFromAura -= addPoint;
    }

    public override bool IsBuff()
    {
        return addPoint > 0;
    }

}
