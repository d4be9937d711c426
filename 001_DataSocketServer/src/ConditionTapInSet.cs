/*
 * Attaches a TAP_IN_SET plug with the tap pieces and the once-per-round flag; IsFit only checks
 * whether TapInSetHero currently names this owner.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConditionTapInSet : SkillConditionBase
{
    public bool oncePerRound;

    public List<TapPiece> pieces;

    public ConditionTapInSet()
    {
    }

    public override void OpenPlugin(HeroParam owner)
    { 
        owner.plugBuilder.AttachPlug(BattlePlugType.TAP_IN_SET, oncePerRound, pieces);
    }

    public override bool IsFit(HeroParam owner)
    {
        return ConditionHelper.TapInSetHero == owner;
    }
}
