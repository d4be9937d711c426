/*
 * Aura with no Begin, Execute or End effect of its own; it only carries its type, round count and
 * tracer data.
 */
using UnityEngine;

public class Confusion : MobAuraBase
{
    public Confusion(int activeRound)
        : base(MobAuraType.CONFUSION, activeRound, string.Empty)
    {
    }

    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new ConfusionTracer(mob.PosId, activeRound);
    }
}
