/*
 * Computes dmg once as the owner's base heal times healMultiplier, then gives each alive monster a
 * leech aura with it and plays the hit effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class InstantCurseLeechByHeal : InstantEffect {
    public int round;
    public int healMultiplier;
    public int hurtEffectId;

    /// <summary>
    /// Filled by Execute for the Curse callback to read.
    /// </summary>
    private int dmg;

    public override void Execute(HeroParam owner) {
        dmg = owner.BaseToInt(HeroParamDef.HEAL) * healMultiplier;
        List<MonsterUI> mobs = MonsterTeam.Ins.AllAliveMob;
        mobs.ForEach(Curse);
    }

    private void Curse(MonsterUI mob) {
        Leech lc = new Leech(round, mob, dmg, hurtEffectId);
        mob.AddAura(lc);
        mob.PlayEffect(hurtEffectId);
    }
}
