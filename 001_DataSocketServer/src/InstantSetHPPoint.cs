/*
 * Forces battle HP to exactly hpPoint, whatever the owner.
 */
using UnityEngine;

public class InstantSetHPPoint : InstantEffect {

    public int hpPoint;

    public override void Execute(HeroParam owner) {
        BattleData.Ins.ForceSetHP(hpPoint);
    }

}
