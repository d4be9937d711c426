/*
 * Delays each alive monster that isn't already delayed by round, and marks it with a delay aura.
 */
using System.Collections.Generic;
using UnityEngine;

public class InstantCurseDelayRound : InstantEffect {
    public int round;
    public int hurtEffectId;

    public override void Execute(HeroParam owner) {
        List<MonsterUI> mobs = MonsterTeam.Ins.AllAliveMob;
        mobs.ForEach(Curse);
    }

    private void Curse(MonsterUI mob) {
        MobAuraManager amgr = mob.AuraMgr;
        if (amgr.HasAura(MobAuraType.DELAY_ROUND)) {
            return;
        }
        // The aura gets round plus the current wait: waiting 2 with round 1 gives 3.
        RoundDelay rd = new RoundDelay(round + mob.WaitingRound);
        mob.AddAura(rd);
        mob.AddRound(round);
        mob.PlayEffect(hurtEffectId);
    }
}
