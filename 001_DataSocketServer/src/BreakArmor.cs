/*
 * Lowers a monster's defence factor while the aura is active. Begin adds 100 - reducePct to the
 * monster's defencePct collection, and End removes that same value. For example, reducePct 30 adds
 * 70 and later removes 70.
 */
using UnityEngine;
using System.Collections.Generic;

public class BreakArmor : MobAuraBase
{
    int reducePct;

    MonsterUI mob;

    public BreakArmor(int activeRound, MonsterUI mob, int reducePct)
        : base(MobAuraType.BREAK_ARMOR, activeRound, string.Empty)
    {
        this.mob = mob;
        this.reducePct = reducePct;
    }

    ~BreakArmor()
    {
        mob = null;
    }

    override public void Begin()
    {
        mob.defencePct.Add(100 - reducePct);
    }

    override public void End()
    {
        mob.defencePct.Remove(100 - reducePct);
    }

    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new BreakArmorTracer(mob.PosId, activeRound, reducePct);
    }
}
