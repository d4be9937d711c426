using UnityEngine;

/// <summary>
/// Hero核心(Plugin)產生器: attaches the plugins a hero's skill conditions ask for.
/// </summary>
public class HeroPlugBuilder : PlugBuilder
{
    private HeroParam hero;

    /// <summary>
    /// Links the builder and the hero both ways, so plugins created later can reach the hero.
    /// </summary>
    public void SetHeroParam(HeroParam a_hero)
    {
        hero = a_hero;
        hero.plugBuilder = this;
    }

    protected override void ClearAll()
    {
        hero = null;
    }

    protected override void RegistInitial()
    {
    }
}
