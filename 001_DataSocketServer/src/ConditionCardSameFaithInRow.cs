/*
 * Registers a TAP_COLOR_IN_ROW plug with m_sameFaithCount, the owner's faith color and the
 * once-per-round flag; IsFit only checks whether CollectColorInRowHero currently names this owner.
 */
using UnityEngine;

public class ConditionCardSameFaithInRow : SkillConditionBase
{
    public int m_sameFaithCount = 1;

    public bool onceEachRound = true;

    public ConditionCardSameFaithInRow()
    {
    }

    public override void OpenPlugin(HeroParam owner)
    {
        owner.plugBuilder.AttachPlug(BattlePlugType.TAP_COLOR_IN_ROW, m_sameFaithCount,
            Define.FaithToColor(owner.Faith), onceEachRound);
    }

    public override bool IsFit(HeroParam owner)
    {
        return ConditionHelper.CollectColorInRowHero == owner;
    }
}
