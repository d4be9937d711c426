/*
 * Uses the base overflow damage and the faith derived from the owner, but each hero of the
 * configured type sends its own attack, carrying that hero's own race.
 */
using System.Collections.Generic;
using UnityEngine;

public class InstantAtkByOverHealOnType : InstantAtkByOverHeal {
    public CharType charType;

    public override void Execute(HeroParam owner) {
        int dmg = Mathf.RoundToInt(ConditionHelper.OverHeal * m_dmgPct / 100f);
        HeroFaith faith = faithSelector.GetFaith(owner.Faith);
        List<HeroParam> heros = BattleData.Ins.HeroOfType(charType);
        foreach(HeroParam target in heros) {
            AtkToMob atk = MakeAtk(faith, target.CRace, dmg);
            SendAtk(target, atk);
        }
    }
}
