/*
 * Fits when the color of the card logged at the last tap equals m_color.
 */
using UnityEngine;

public class ConditionCardColor : SkillConditionBase
{
    public UNOColor m_color;

    public ConditionCardColor()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        return ConditionHelper.LogTapCard.UColor == m_color;
    }
}
