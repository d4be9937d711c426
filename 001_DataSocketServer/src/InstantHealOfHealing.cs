/*
 * Heals m_pct percent of the summed heal stat of either the owner alone or the whole team. Base or
 * final values are used according to m_healing, and the heal is shown through the display mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class InstantHealOfHealing : InstantEffect {
    public HealFrom m_from;

    public HealPower m_healing;

    public int m_pct;

    public HealingDisplay healDisplay;

    public override void Execute(HeroParam owner) {
        List<HeroParam> heros = GetHeros(owner);
        if (heros == null) return;
        float totalPwr = 0;
        foreach (HeroParam hi in heros) {
            switch (m_healing) {
                case HealPower.BASE:
                    totalPwr += hi.Base(HeroParamDef.HEAL);
                    break;
                case HealPower.TOTAL:
                    totalPwr += hi.Final(HeroParamDef.HEAL);
                    break;
                default:
                    break;
            }
        }
        // Heal stats 40 and 60 at m_pct 50 sum to 100 and heal 50.
        int dmgAdd = Mathf.RoundToInt(m_pct / 100.0f * totalPwr);
        healDisplay.Heal(dmgAdd);
    }

    /// <summary>
    /// SELF wraps the owner in a new list, TEAM reuses the battle's hero list, and any other source
    /// gives null, so Execute heals nothing.
    /// </summary>
    private List<HeroParam> GetHeros(HeroParam owner) {
        List<HeroParam> tmp = null;
        switch (m_from) {
            case HealFrom.SELF:
                tmp = new List<HeroParam>();
                tmp.Add(owner);
                return tmp;
            case HealFrom.TEAM:
                tmp = BattleData.Ins.AllHero;
                return tmp;
            default:
                return null;
        }
    }
}
