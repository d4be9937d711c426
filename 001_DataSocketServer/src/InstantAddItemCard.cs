/*
 * Has the item deck add amount of card itemCardId as a skill gain.
 */
using UnityEngine;

public class InstantAddItemCard : InstantEffect {
    public int itemCardId;
    public int amount;

    public override void Execute(HeroParam owner) {
        ItemCardDeck.Ins.AddCardBySkill(itemCardId, amount);
    }
}
