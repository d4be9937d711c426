/*
 * Adds m_addSecond to BattleData.timeFromAura on Begin and subtracts it on End; it counts as a
 * buff only for positive seconds.
 */
using CmdType = CmdDefine.CmdType;

public class RoundTimeAura : TeamAura
{
    public float m_addSecond;   //additional round time

    public RoundTimeAura() {}

    protected override void Begin()
    {
        BattleData.Ins.timeFromAura += m_addSecond;
    }

    protected override void End()
    {
        BattleData.Ins.timeFromAura -= m_addSecond;
    }

    public override bool IsBuff()
    {
        return m_addSecond > 0f;
    }

}
