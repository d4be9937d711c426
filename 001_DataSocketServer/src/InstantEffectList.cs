/*
 * Runs one effect by index, clamped to the last entry; a negative index, or a null or empty list,
 * does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InstantEffectList {
    public List<InstantEffect> effs;

    public void Execute(HeroParam owner, int idx) {
        if (effs == null || effs.Count == 0 || idx < 0) {
            return;
        }
        idx = Mathf.Min(idx, effs.Count - 1);
        effs[idx].Execute(owner);
    }
}
