/*
 * Registers a TAP_IMAGE_IN_ROW_EX plug with validCount, maxCount and image; IsFit only checks
 * whether CollectImageInRowExHero currently names this owner.
 */
using UnityEngine;

public class ConditionCardImageInRowEx : SkillConditionBase
{
    public UNOPower image;

    public int maxCount = 1;

    public int validCount = 1;

    public ConditionCardImageInRowEx()
    {
    }

    public override void OpenPlugin(HeroParam owner)
    {
        owner.plugBuilder.AttachPlug(BattlePlugType.TAP_IMAGE_IN_ROW_EX, validCount, maxCount, image);
    }

    public override bool IsFit(HeroParam owner)
    {
        return ConditionHelper.CollectImageInRowExHero == owner;
    }
}
