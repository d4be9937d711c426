/*
 * Uses the base overflow damage and the faith derived from the owner, but each hero of the
 * configured race sends its own attack, built with that race.
 */
using System.Collections.Generic;
using UnityEngine;

public class InstantAtkByOverHealOnRace : InstantAtkByOverHeal {
    public CharRace race;

    public override void Execute(HeroParam owner) {
        int dmg = Mathf.RoundToInt(ConditionHelper.OverHeal * m_dmgPct / 100f);
        HeroFaith faith = faithSelector.GetFaith(owner.Faith);
        List<HeroParam> heros = BattleData.Ins.HeroOfRace(race);
        foreach (HeroParam target in heros) {
            AtkToMob atk = MakeAtk(faith, race, dmg);
            SendAtk(target, atk);
        }
    }
}
