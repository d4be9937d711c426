/*
 * Raises the critical damage bonus of the last recorded normal attack by addPct.
 */
using UnityEngine;

public class InstantAddCriticalDmgPct : InstantEffect {
    public float addPct;

    public override void Execute(HeroParam owner) {
        ConditionHelper.LastNormalAtk.criticalDmgAddPct += addPct;
    }
}
