/*
 * Creates a fresh UNORuleAllStrong on each call, ignoring the source hero.
 */
using UnityEngine;

public class UNORuleAllStrongCreator : TeamAuraCreator
{
    public UNORuleAllStrongCreator()
    {
    }

    public override HeroAura Create(HeroParam srcHero)
    {
        return new UNORuleAllStrong();
    }
}
