/*
 * Applies chancePct to targetColor through UNOEnv on Begin. End calls InitColorChance instead of
 * undoing the change with a negated value.
 */
using CmdType = CmdDefine.CmdType;

public class UNOColorChanceAura : TeamAura
{
    public UNOColor targetColor;
    public float chancePct;

    public UNOColorChanceAura() {}

    protected override void Begin()
    {
        UNOEnv.Ins.ModColorChance(targetColor, chancePct);
    }

    protected override void End()
    {
        UNOEnv.Ins.InitColorChance();
    }

    public override bool IsBuff()
    {
        return false;
    }

}
