/*
 * Shields pct percent of the owner's RoundDealAtk, rounded: 250 at pct 10 gives 25.
 */
using UnityEngine;

public class InstantAddShieldByRoundAtk : InstantEffect {
    public int pct;

    public override void Execute(HeroParam owner) {
        float dmgAdd = (float)owner.RoundDealAtk * (float)pct / 100;
        BattleData.Ins.AddShield(Mathf.RoundToInt(dmgAdd));
    }
}
