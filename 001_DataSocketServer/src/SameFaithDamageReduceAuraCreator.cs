/*
 * Like FaithDamageReduceAuraCreator, except the faith is taken from the source hero.
 */
using UnityEngine;


public class SameFaithDamageReduceAuraCreator : TeamAuraCreator
{
    [Range(1,100)]
    public int m_reducePct;

    public SameFaithDamageReduceAuraCreator(){}

    public override HeroAura Create(HeroParam srcHero)
    {
        // The faith is fixed when the aura is created, so later changes to the hero do not move
        // it.
        return new FaithDamageReduceAura()
        {
            m_reducePct = m_reducePct,
            m_faith = srcHero.Faith
        };
    }
}
