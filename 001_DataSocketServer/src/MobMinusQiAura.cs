/*
 * Drains qiCount of the player's qi through UseQi on each Execute, repeating the one-off action
 * every time the aura is executed.
 */
using UnityEngine;

public class MobMinusQiAura : MobAuraBase 
{
    int qiCount;

    public MobMinusQiAura(int activeRound, int qiCount, string iconName)
        : base(MobAuraType.MINUS_QI, activeRound, iconName)
    {
        this.qiCount = qiCount;
    }

    override public void Execute()
    {
        BattleData.Ins.UseQi(qiCount);
    }

    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new MobMinusQiTracer(mob.PosId, activeRound, qiCount, iconName);
    }
}
