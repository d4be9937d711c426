/*
 * Computes dmg once as the owner's base attack times atkMultiplier, then gives each alive monster
 * a poison aura with it and plays the hit effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class InstantCursePoisonByAttack : InstantEffect {
    public int round;
    public int atkMultiplier;
    public int hurtEffectId;

    /// <summary>
    /// Filled by Execute for the Curse callback to read.
    /// </summary>
    private int dmg;

    public override void Execute(HeroParam owner) {
        dmg = owner.BaseToInt(HeroParamDef.ATK) * atkMultiplier;
        List<MonsterUI> mobs = MonsterTeam.Ins.AllAliveMob;
        mobs.ForEach(Curse);
    }

    private void Curse(MonsterUI mob) {
        Poinson ps = new Poinson(round, mob, dmg, hurtEffectId);
        mob.AddAura(ps);
        mob.PlayEffect(hurtEffectId);
    }
}
