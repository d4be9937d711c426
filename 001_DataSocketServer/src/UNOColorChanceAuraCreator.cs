/*
 * Builds a UNOColorChanceAura whose color comes from the selector applied to the source hero's
 * faith.
 */
using UnityEngine;

public class UNOColorChanceAuraCreator : TeamAuraCreator {

    public FaithSelector targetFaith;
    public float chancePct;

    public UNOColorChanceAuraCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        HeroFaith faith = targetFaith.GetFaith(srcHero.Faith);

        return new UNOColorChanceAura()
        {
            targetColor = Define.FaithToColor(faith),
            chancePct = chancePct
        };
    }
}
