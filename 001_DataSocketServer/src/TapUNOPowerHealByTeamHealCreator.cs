/*
 * Builds a TapUNOPowerHeal whose heal is healPct percent of the whole team's base heal.
 */
using System.Collections.Generic;
using UnityEngine;

public class TapUNOPowerHealByTeamHealCreator : TeamAuraCreator {

    public UNOPower power;          //isValid if show UNOPower
    public int healPct;

    public TapUNOPowerHealByTeamHealCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        return new TapUNOPowerHeal()
        {
            fitPower = power,
            healPoint = GetHealPoint()
        };
    }

    /// <summary>
    /// The heal is computed once when the aura is created and does not follow later team changes.
    /// </summary>
    int GetHealPoint()
    {
        float teamHeal = 0f;

        List<HeroParam> hList = BattleData.Ins.AllHero;

        foreach (HeroParam h in hList)
        {
            teamHeal += h.Base(HeroParamDef.HEAL);	//calc base heal
        }

        // Example: base heals 100, 120 and 80 sum to 300, so healPct 25 gives 75.
        return Mathf.RoundToInt(healPct / 100f * teamHeal);
    }
}
