/*
 * Uses the same mechanism as the attack-down aura but under the ATK_PCT_UP type. Begin calls
 * SetAtkPct with atkPct, End calls RemoveAtkPct with it, and MakeTracer records the values for
 * saving.
 */
using UnityEngine;

public class MobAtkUp : MobAuraBase
{
    MonsterUI mob;

    int atkPct;

    public MobAtkUp(int activeRound, MonsterUI mob, int atkPct, string iconName)
        : base(MobAuraType.ATK_PCT_UP, activeRound, iconName)

    {
        this.mob = mob;
        this.atkPct = atkPct;
    }

    ~MobAtkUp()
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
        tracer = new MobAtkUpTracer(mob.PosId, activeRound, atkPct, iconName);
    }
}
