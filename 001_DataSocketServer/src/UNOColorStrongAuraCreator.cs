/*
 * Builds a UNOColorStrongAura whose color comes from the selector applied to the source hero's
 * faith.
 */
using UnityEngine;


public class UNOColorStrongAuraCreator : TeamAuraCreator
{

    public FaithSelector targetFaith;

    public int addPct;

    public UNOColorStrongAuraCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        HeroFaith faith = targetFaith.GetFaith(srcHero.Faith);

        return new UNOColorStrongAura()
        {
            color = Define.FaithToColor(faith),
            addPct = addPct
        };
    }
}
