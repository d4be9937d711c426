/*
 * Fits when the power of the card logged at the last tap equals m_image.
 */
using UnityEngine;

public class ConditionCardImage : SkillConditionBase
{
    public UNOPower m_image;

    public ConditionCardImage()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        return m_image == ConditionHelper.LogTapCard.Power;
    }
}
