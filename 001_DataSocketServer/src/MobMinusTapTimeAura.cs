/*
 * Lowers BattleData's timeFromAura while the aura is active. Begin subtracts time from it and End
 * adds the same amount back, so the total is unchanged once the aura ends.
 */
using UnityEngine;

public class MobMinusTapTimeAura : MobAuraBase 
{
    float time;

    public MobMinusTapTimeAura(int activeRound, float time, string iconName)
        : base(MobAuraType.MINUS_TAP_TIME, activeRound, iconName)
    {
        this.time = time;
    }

    override public void Begin()
    {
        BattleData.Ins.timeFromAura -= time;
    }

    override public void End()
    {
        BattleData.Ins.timeFromAura += time;
    }

    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new MobMinusTapTimeTracer(mob.PosId, activeRound, time, iconName);
    }
}
