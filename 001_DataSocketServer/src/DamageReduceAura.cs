/*
 * Puts the share of damage left after reduction into BattleData's m_dmgPct list on Begin and takes
 * that value out again on End.
 */
using CmdType = CmdDefine.CmdType;

public class DamageReduceAura : TeamAura
{
    public int m_reducePct;

    public DamageReduceAura() {}

    protected override void Begin()
    {
		
        // Example: m_reducePct 30 stores 70; End must compute the same 70 for Remove to find it,
        // so m_reducePct must stay unchanged while active.
        BattleData.Ins.m_dmgPct.Add(100 - m_reducePct);

    }

    protected override void End()
    {		
        BattleData.Ins.m_dmgPct.Remove(100 - m_reducePct);
    
	}

    public override bool IsBuff()
    {
        return true;    //because fit 3-K-7, create that reduce aura
    }

}
