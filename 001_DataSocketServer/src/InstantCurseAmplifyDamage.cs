/*
 * Gives the one target chosen by the monster team an amplify-damage aura from the serialized
 * settings and plays its hit effect; with no target nothing happens.
 */
using System.Collections.Generic;
using UnityEngine;

public class InstantCurseAmplifyDamage : InstantEffect {
    public int round;
    public int dmgPct;
    public AmpDmgFunction dmgFunction;
    public int hurtEffectId;
    public List<AtkToMobType> ignoreAtk;

    public override void Execute(HeroParam owner) {
        MonsterUI target = MonsterTeam.Ins.SelectOneTarget();
        if(target != null) {
            AmplifyDamage ad = new AmplifyDamage(round, target, dmgPct, dmgFunction, hurtEffectId, ignoreAtk);
            target.AddAura(ad);
            target.PlayEffect(hurtEffectId);
        }
    }
}
