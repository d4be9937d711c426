/*
 * Builds a TapUNOColorHealAura whose color follows the selected faith and whose heal scales the
 * source hero's base heal.
 */
using UnityEngine;

public class TapUNOColorHealAuraCreator : TeamAuraCreator {

    public FaithSelector targetFaith;
    public float healPct;   //% base*mainpct

    public TapUNOColorHealAuraCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        HeroFaith faith = targetFaith.GetFaith(srcHero.Faith);

        // Example: healPct 50 on a base heal of 301 gives 150.5, which rounds to 150 or 151 per
        // Mathf.RoundToInt.
        float healPts = healPct / 100f * srcHero.Base(HeroParamDef.HEAL);        

        return new TapUNOColorHealAura()
        {
            fitColor = Define.FaithToColor(faith),
            healPoint = Mathf.RoundToInt(healPts)
        };
    }
}
