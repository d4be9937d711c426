/*
 * Applies an attack percentage to a monster for the aura's rounds. Begin passes atkPct to
 * SetAtkPct and End passes the same value to RemoveAtkPct, so the two calls must stay symmetric.
 */
using UnityEngine;

public class MobAtkDown : MobAuraBase
{
    int atkPct;

    MonsterUI mob;

    public MobAtkDown(int activeRound, MonsterUI mob, int atkPct, string iconName)
        : base(MobAuraType.ATK_PCT_DOWN, activeRound, iconName)
    {
        this.mob = mob;
        this.atkPct = atkPct;
    }

    ~MobAtkDown()
    {
        mob = null;
    }

    override public void Begin()
    {
        mob.SetAtkPct(atkPct);
    }

    override public void End()
    {
        mob.RemoveAtkPct(atkPct);
    }

    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new MobAtkDownTracer(mob.PosId, activeRound, atkPct, iconName);
    }
}
