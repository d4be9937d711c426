/*
 * Registers a TAP_COLOR_IN_ROW_EX plug on the owner with validCount, maxCount and the owner's
 * faith color; IsFit then only checks whether CollectColorInRowExHero currently names this owner.
 */
using UnityEngine;

public class ConditionCardColorInRowEx : SkillConditionBase
{
    public int maxCount = 1;

    public int validCount = 1;

    public ConditionCardColorInRowEx()
    {
    }

    public override void OpenPlugin(HeroParam owner)
    {
        owner.plugBuilder.AttachPlug(BattlePlugType.TAP_COLOR_IN_ROW_EX, validCount, maxCount,
            Define.FaithToColor(owner.Faith));
    }

    public override bool IsFit(HeroParam owner)
    {
        return ConditionHelper.CollectColorInRowExHero == owner;
    }
}
