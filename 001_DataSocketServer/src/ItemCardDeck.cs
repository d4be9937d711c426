using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The item cards held in battle, at most m_max. Skills may add cards while there is room.
/// </summary>
public class ItemCardDeck : MonoBehaviour
{
    public int m_max = 5;

    List<int> cards = new List<int>();

    static ItemCardDeck m_instance;
    public static ItemCardDeck Ins { get { return m_instance; } }

    void Awake()
    {
        m_instance = this;
    }

    void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    public bool CanAddCardBySkill(int itemCardId)
    {
        return cards.Count < m_max;
    }

    /// <summary>
    /// Adds up to `amount` cards, stopping when the deck is full; each one is announced with
    /// ADD_ITEM_CARD.
    /// </summary>
    public void AddCardBySkill(int itemCardId, int amount)
    {
        for (int i = 0; i < amount && CanAddCardBySkill(itemCardId); i++)
        {
            cards.Add(itemCardId);
            EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.ADD_ITEM_CARD, itemCardId);
        }
    }
}
