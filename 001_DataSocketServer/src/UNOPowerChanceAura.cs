/*
 * Applies chancePct to one power through UNOEnv on Begin; End calls InitPowerChance.
 */
using CmdType = CmdDefine.CmdType;

public class UNOPowerChanceAura : TeamAura
{
    public UNOPower power;
    public float chancePct;

    public UNOPowerChanceAura() {}

    protected override void Begin()
    {
        UNOEnv.Ins.ModPowerChance(power, chancePct);
    }

    protected override void End()
    {
        UNOEnv.Ins.InitPowerChance();
    }

    public override bool IsBuff()
    {
        return false;
    }

}
