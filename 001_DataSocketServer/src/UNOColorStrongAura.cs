/*
 * Shifts the strong percentage of one color by addPct on Begin and by -addPct on End.
 */
using CmdType = CmdDefine.CmdType;

public class UNOColorStrongAura : TeamAura
{
    public UNOColor color;
    public int addPct;

    public UNOColorStrongAura() {}

    protected override void Begin()
    {
        UNOEnv.Ins.ModStrongColorPct(color, addPct);
    }

    protected override void End()
    {
        // This reverses the exact change made by Begin.
        UNOEnv.Ins.ModStrongColorPct(color, -addPct);
    }

    public override bool IsBuff()
    {
        return false;
    }

}
