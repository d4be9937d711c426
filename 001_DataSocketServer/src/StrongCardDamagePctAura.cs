/*
 * Adds addDmgPct to BattleFormula's strongAddUpPct list on Begin and removes that value on End.
 */
using CmdType = CmdDefine.CmdType;

public class StrongCardDamagePctAura : TeamAura
{
    public int addDmgPct;

    public StrongCardDamagePctAura() {}

    protected override void Begin()
    {
        // End finds the entry by value, so addDmgPct must stay unchanged while active.
        BattleFormula.Ins.strongAddUpPct.Add(addDmgPct);
    }

    protected override void End()
    {
        BattleFormula.Ins.strongAddUpPct.Remove(addDmgPct);
    }

    public override bool IsBuff()
    {
        return true;
    }

}
