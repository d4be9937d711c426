/*
 * Always fits; its only work is attaching a CHECK_FOUR_COLOR plug to the team-wide plug builder
 * rather than to the owner's.
 */
using UnityEngine;

public class ConditionCollectFourUNOColor : SkillConditionBase
{
    public ConditionCollectFourUNOColor()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        return true;
    }

    public override void OpenPlugin(HeroParam owner)
    {
        BattleUIManager.Ins.teamPlugBuilder.AttachPlug(BattlePlugType.CHECK_FOUR_COLOR);
    }
}
