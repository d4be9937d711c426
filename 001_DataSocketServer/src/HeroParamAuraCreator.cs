[System.Serializable]
public class HeroParamAuraCreator : HeroAuraCreator
{

    public HeroParamDef param;
    public float pct;

    public HeroParamAuraCreator() { }

    /// <summary>
    /// A hero aura that raises one of the hero's values (HeroParam.Final) by the inspector percentage.
    /// </summary>
    public override HeroAura Create(HeroParam srcHero)
    {
        return new HeroParamAura()
        {
            param = param,
            pct = pct
        };
    }

}
