using UnityEngine;

/// <summary>
/// Hero核心(Plugin)產生器: the plugin builder of one hero (the buddy's on the buddy panel).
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
        initialFunctions.Add(BattlePlugType.HERO_TIMER, InitTimer);
    }

    /// <summary>
    /// others[0] is the boxed float threshold; the hero's timer runs that long from now.
    /// </summary>
    private void InitTimer(GameObject plugObj, object[] others)
    {
        SimpleTimer timer = plugObj.GetComponent<SimpleTimer>();
        timer.Begin((float)others[0], null);
        hero.plugTimer = timer;
    }
}
