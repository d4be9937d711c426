/*
 * Heals m_pct percent of the last hurt's final damage, rounded; the 1f keeps the division in
 * floats.
 */
using UnityEngine;

public class InstantHealOfLastHurt : InstantEffect {
    public int m_pct;
    public HealingDisplay healDisplay;

    public override void Execute(HeroParam owner) {
        int addVal = Mathf.RoundToInt(1f * m_pct / 100 * ConditionHelper.LastHurt.FinalDmg);
        healDisplay.Heal(addVal);
    }
}
