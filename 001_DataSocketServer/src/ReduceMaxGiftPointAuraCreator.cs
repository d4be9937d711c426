/*
 * Creates a ReduceMaxGiftPointAura from the asset's percentage.
 */
using UnityEngine;

public class ReduceMaxGiftPointAuraCreator : TeamAuraCreator {

    /// <summary>
    /// The inspector slider keeps this within 1 to 100, so the aura stores 0 to 99.
    /// </summary>
    [Range(1, 100)]
    public int reduceMaxGiftPointPct;


    public ReduceMaxGiftPointAuraCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        return new ReduceMaxGiftPointAura()
        {
            maxGPReducePct = reduceMaxGiftPointPct
        };
    }
}
