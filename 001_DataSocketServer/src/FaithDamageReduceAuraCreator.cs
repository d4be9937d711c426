/*
 * Creates a FaithDamageReduceAura for a faith fixed on the asset.
 */
using UnityEngine;


public class FaithDamageReduceAuraCreator : TeamAuraCreator
{
    public HeroFaith faith;

    /// <summary>
    /// The inspector slider keeps reducePct within 1 to 100, so the aura stores a value from 0 to
    /// 99.
    /// </summary>
    [Range(1, 100)]
    public int reducePct;

    public FaithDamageReduceAuraCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        return new FaithDamageReduceAura()
        {
            m_reducePct = reducePct,
            m_faith = faith
        };
    }
}
