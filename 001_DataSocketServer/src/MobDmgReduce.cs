/*
 * Scales a monster's damage factor while the aura is active. Begin adds 100 - reducePct to the
 * monster's dmgPct collection, and End removes the same value. For example, reducePct 40 adds 60
 * and later removes 60.
 */
using UnityEngine;

public class MobDmgReduce : MobAuraBase
{
    MonsterUI mob;

    int reducePct;

    public MobDmgReduce(int activeRound, MonsterUI mob, int reducePct, string iconName)
        : base(MobAuraType.DMG_REDUCE, activeRound, iconName)
    {
        this.mob = mob;
        this.reducePct = reducePct;
    }

    ~MobDmgReduce()
    {
        mob = null;
    }

    override public void Begin()
    {
        mob.dmgPct.Add(100 - reducePct);
    }

    override public void End()
    {
        mob.dmgPct.Remove(100 - reducePct);
    }

    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new MobDmgReduceTracer(mob.PosId, activeRound, reducePct, iconName);
    }
}
