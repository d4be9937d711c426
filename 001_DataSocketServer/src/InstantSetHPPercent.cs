/*
 * Forces battle HP to hpPercent percent of max or current HP, rounded: 50 percent of max 800 gives
 * 400.
 */
using UnityEngine;

public class InstantSetHPPercent : InstantEffect {

    public ParamType pctReference;
    public int hpPercent;

    public override void Execute(HeroParam owner) {
        // Any other reference keeps 1, giving hpPercent / 100 rounded.
        float reference = 1f;
        switch (pctReference) {
            case ParamType.MAX:
                reference = BattleData.Ins.Max(BStat.HP);
                break;
            case ParamType.CURRENT:
                reference = BattleData.Ins.Cur(BStat.HP);
                break;
        }
        float pnt = hpPercent / 100f * reference;
        BattleData.Ins.ForceSetHP(Mathf.RoundToInt(pnt));
    }

}
