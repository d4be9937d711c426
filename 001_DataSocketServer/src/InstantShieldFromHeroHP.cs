/*
 * Shields the owner's base max HP times multiplier, rounded: 500 at 0.2 gives 100.
 */
using UnityEngine;

public class InstantShieldFromHeroHP : InstantEffect {
    public float multiplier;

    public override void Execute(HeroParam owner) {
        float dmgAdd = owner.Base(HeroParamDef.MAX_HP) * multiplier;
        BattleData.Ins.AddShield(Mathf.RoundToInt(dmgAdd));
    }
}
