/*
 * Fits only when the owner is the hero recorded in ConditionHelper.MakeCriHero as having made the
 * critical hit.
 */
using System;
using UnityEngine;

[Serializable]
public class ConditionIsOwner : SkillConditionBase
{
    public ConditionIsOwner()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        return ConditionHelper.MakeCriHero == owner;
    }
}
