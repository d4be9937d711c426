/*
 * Heals m_pct percent of the battle's max HP, rounded: 10 percent of 1000 is 100.
 */
using UnityEngine;

public class InstantHealOfMaxHp : InstantEffect {
    public int m_pct;
    public HealingDisplay healDisplay;

    public override void Execute(HeroParam owner) {
        int addVal = Mathf.RoundToInt((float)m_pct / 100 * BattleData.Ins.Max(BStat.HP));
        healDisplay.Heal(addVal);
    }
}
