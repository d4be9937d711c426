/*
 * Builds a strike-back aura whose faith comes from the selector applied to the source hero's
 * faith, and whose race is the source hero's race.
 */
using UnityEngine;

public class HurtAndStrikeBackAuraCreator : TeamAuraCreator {

    public FaithSelector strikeAtkFaith;//等朽是作為哪一個屬性的反擊 (通常都是跟有技能的角配合成某一屬性，但常會出現異屬)
    public int atkFromHurtPct; 			//攻擊百分比

    public HurtAndStrikeBackAuraCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        return new HurtAndStrikeBackAura()
        {
            atkFromHurtPct = atkFromHurtPct,
            atkFaith = strikeAtkFaith.GetFaith(srcHero.Faith),
            atkRace = srcHero.CRace
        };
    }

}
