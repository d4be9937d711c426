/// <summary>
/// Serializable creator asset that returns a RoundTimeAura with its configured m_addSecond.
/// </summary>
[System.Serializable]
public class RoundTimeAuraCreator : TeamAuraCreator
{

    public float m_addSecond;

    public RoundTimeAuraCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        return new RoundTimeAura()
        {
            m_addSecond = m_addSecond
        };
    }

}
