/*
 * Adds a skill card chosen by the owner's faith: the mapping's pairs give one card id per faith,
 * and no match adds nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FaithIntPair {
    public HeroFaith faith;
    public int id;
}

[Serializable]
public class FaithIntMapping {
    public List<FaithIntPair> mapping;

    /// <summary>
    /// The first non-null pair with this faith wins; a null list or no match gives -1.
    /// </summary>
    public int GetMappingId(HeroFaith faith) {
        if(mapping == null) {
            return -1;
        }
        foreach(var it in mapping) {
            if(it != null && it.faith == faith) {
                return it.id;
            }
        }
        return -1;
    }

}

public class InstantAddItemCardBySelfFaith : InstantEffect {
    public FaithIntMapping cardMapping;
    public int amount;

    public override void Execute(HeroParam owner) {
        int cardId = cardMapping.GetMappingId(owner.Faith);
        if (cardId >= 0) {
            ItemCardDeck.Ins.AddCardBySkill(cardId, amount);
        }
    }

}
