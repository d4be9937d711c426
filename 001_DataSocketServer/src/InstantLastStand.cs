/*
 * When battle data reports dead, puts current HP back at 1.
 */
using UnityEngine;

public class InstantLastStand : InstantEffect {
    public override void Execute(HeroParam owner) {
        if (BattleData.Ins.IsDead) {
            BattleData.Ins.SetCur(BStat.HP, 1);
        }
    }
}
