/*
 * Registers a TAP_IMAGE_IN_ROW plug with the required run length, the image and the once-per-round
 * flag; IsFit only checks whether CollectImageInRowHero currently names this owner.
 */
using UnityEngine;

public class ConditionCardImageInRow : SkillConditionBase
{
    public UNOPower image;
    public int sameImageCount = 1;

    public bool onceEachRound = true;

    public ConditionCardImageInRow()
    {
    }

    public override void OpenPlugin(HeroParam owner)
    {
        owner.plugBuilder.AttachPlug(BattlePlugType.TAP_IMAGE_IN_ROW, sameImageCount, image, onceEachRound);
    }

    public override bool IsFit(HeroParam owner)
    {
        return ConditionHelper.CollectImageInRowHero == owner;
    }
}
