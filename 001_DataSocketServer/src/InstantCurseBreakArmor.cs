/*
 * Gives every alive monster its own armor-break aura of reducePct for round rounds and plays the
 * hit effect; the inspector keeps reducePct within 1-100.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InstantCurseBreakArmor : InstantEffect {
    public int round;
    [Range(1, 100)]
    public int reducePct;
    public int hurtEffectId;

    public override void Execute(HeroParam owner) {
        List<MonsterUI> mobs = MonsterTeam.Ins.AllAliveMob;
        mobs.ForEach(Curse);
    }

    private void Curse(MonsterUI mob) {
        BreakArmor ba = new BreakArmor(round, mob, reducePct);
        mob.AddAura(ba);
        mob.PlayEffect(hurtEffectId);
    }
}
