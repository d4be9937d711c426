/*
 * Fits when the item card deck reports that card itemCardId can be added by a skill.
 */
using UnityEngine;

public class ConditionCanAddItemCard : SkillConditionBase
{
    public int itemCardId;

    public ConditionCanAddItemCard()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        return ItemCardDeck.Ins.CanAddCardBySkill(itemCardId);
    }
}
