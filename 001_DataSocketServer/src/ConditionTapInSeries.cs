/*
 * Attaches a TAP_IN_SERIES plug with the tap pieces and the once-per-round flag; IsFit only checks
 * whether TapInSeriesHero currently names this owner.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConditionTapInSeries : SkillConditionBase
{
    public bool oncePerRound;
    public List<TapPiece> pieces;

    public ConditionTapInSeries()
    {
    }

    public override void OpenPlugin(HeroParam owner)
    {
        owner.plugBuilder.AttachPlug(BattlePlugType.TAP_IN_SERIES, oncePerRound, pieces);
    }

    public override bool IsFit(HeroParam owner)
    {
        return ConditionHelper.TapInSeriesHero == owner;
    }
}
