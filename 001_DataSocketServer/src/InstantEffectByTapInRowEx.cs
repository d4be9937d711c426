/*
 * Runs the effList entry at the tap-in-row count minus validCount: count 5 with validCount 3 runs
 * entry 2.
 */
using UnityEngine;

public class InstantEffectByTapInRowEx : InstantEffect {
    public int validCount;
    public InstantEffectList effList;

    public override void Execute(HeroParam owner) {
        effList.Execute(owner, ConditionHelper.TapInRowExCount - validCount);
    }
}
