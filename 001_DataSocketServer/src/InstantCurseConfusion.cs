/*
 * Adds a confusion aura lasting round rounds to every alive monster not already confused and plays
 * the hit effect; monsters already confused get neither.
 */
using System.Collections.Generic;
using UnityEngine;

public class InstantCurseConfusion : InstantEffect {
    public int round;
    public int hurtEffectId;

    public override void Execute(HeroParam owner) {
        List<MonsterUI> mobs = MonsterTeam.Ins.AllAliveMob;
        mobs.ForEach(Curse);
    }

    private void Curse(MonsterUI mob) {
        MobAuraManager amgr = mob.AuraMgr;
        if (amgr.HasAura(MobAuraType.CONFUSION)) {
            return;
        }
        Confusion cfus = new Confusion(round);
        mob.AddAura(cfus);
        mob.PlayEffect(hurtEffectId);
    }
}
