/// <summary>
/// Serializable creator asset that copies its m_reducePct into each DamageReduceAura it returns.
/// </summary>
[System.Serializable]
public class DamageReduceAuraCreator : TeamAuraCreator
{

    public int m_reducePct;

    public DamageReduceAuraCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        return new DamageReduceAura()
        {
            m_reducePct = m_reducePct
        };
    }

}
