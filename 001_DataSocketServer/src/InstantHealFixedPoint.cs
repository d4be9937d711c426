/*
 * Heals the fixed point value through the configured display mode.
 */
using UnityEngine;

public class InstantHealFixedPoint : InstantEffect {
    public int point;
    public HealingDisplay healDisplay;

    public override void Execute(HeroParam owner) {
        healDisplay.Heal(point);
    }
}
