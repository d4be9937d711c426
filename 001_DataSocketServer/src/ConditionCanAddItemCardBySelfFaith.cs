/*
 * Maps the owner's faith to an item card id and asks the deck whether a skill may add it; a
 * negative id means no mapping and does not fit.
 */
using UnityEngine;

public class ConditionCanAddItemCardBySelfFaith : SkillConditionBase
{
    public FaithIntMapping cardMapping;

    public ConditionCanAddItemCardBySelfFaith()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        int templateId = cardMapping.GetMappingId(owner.Faith);
        if (templateId >= 0)
        {
            return ItemCardDeck.Ins.CanAddCardBySkill(templateId);
        }
        else
        {
            return false;
        }
    }
}
