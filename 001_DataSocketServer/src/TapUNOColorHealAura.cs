/*
 * Heals healPoint each time a card of fitColor is tapped.
 */
using CmdType = CmdDefine.CmdType;

public class TapUNOColorHealAura : TapUNOAura
{
    public UNOColor fitColor;
    public int healPoint;

    public TapUNOColorHealAura() { }

    protected override void CheckFit(params object[] objs)
    {
        // The tapped card comes from ConditionHelper, not from the event arguments.
        UNOColor color = ConditionHelper.LogTapCard.UColor;
        if (color == fitColor)
        {
            BattleData.Ins.HealWithDisplayLater(healPoint);
        }
    }

    public override bool IsBuff()
    {
        return healPoint > 0;
    }

}
