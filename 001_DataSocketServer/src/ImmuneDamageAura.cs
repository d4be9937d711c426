/*
 * Counts in BattleData.dmgImmunityCount instead of setting a flag, so overlapping immunity auras
 * keep the count above zero until the last one ends.
 */
using CmdType = CmdDefine.CmdType;

public class ImmuneDamageAura : TeamAura
{
    public ImmuneDamageAura() { }

    protected override void Begin()
    {
		BattleData.Ins.dmgImmunityCount++;
    }

    protected override void End()
    {
		BattleData.Ins.dmgImmunityCount--;
    }

    public override bool IsBuff()
    {
        return true;    //2014.09.23 由於涼是免疫 fixed in battle combat
    }

}
