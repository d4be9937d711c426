/*
 * Fits when the color of the last logged tap card matches the color that FaithToColor gives for
 * the owner's faith.
 */
using UnityEngine;

public class ConditionCardSameFaith : SkillConditionBase
{
    public ConditionCardSameFaith()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        UNOColor logColor = ConditionHelper.LogTapCard.UColor;
        UNOColor selfColor = Define.FaithToColor(owner.Faith);

        return logColor == selfColor;
    }
}
