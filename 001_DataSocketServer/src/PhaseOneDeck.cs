using System.Collections.Generic;

/// <summary>
/// The hand the player taps in phase one. Each round begins with a new hand from the battle's card
/// rules (UNOEnv); a card that follows the last one takes one AP and is replaced by a new card,
/// one that does not breaks the combo and ends the taps. A full AP ends them as a perfect round.
/// </summary>
public class PhaseOneDeck : DeckBase
{
    /// <summary>
    /// The cards of a hand.
    /// </summary>
    public int cardCount = 10;

    void Start()
    {
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.BEGIN_ROUND, Begin);
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.END_ROUND, Hide);
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.CHANGE_DECK, NoteChangeDeck);
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.REFRESH_UNO_CARD, RefreshDeck);
    }

    protected override void OnDestroy()
    {
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.BEGIN_ROUND, Begin);
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.END_ROUND, Hide);
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.CHANGE_DECK, NoteChangeDeck);
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.REFRESH_UNO_CARD, RefreshDeck);
        base.OnDestroy();
    }

    protected override void Begin(params object[] objs)
    {
        base.Begin(objs);
        m_deckMask.gameObject.SetActive(false);
        List<UNOData> hand = new List<UNOData>();
        for (int i = 0; i < cardCount; i++)
        {
            hand.Add(BattleData.Ins.Env.MakeData());
        }
        CreateDeck(hand);
    }

    protected override void TapRight(int cardId)
    {
        m_cardPool[cardId].UData = BattleData.Ins.Env.MakeData();
        BattleData.Ins.SetCur(BStat.AP, BattleData.Ins.Cur(BStat.AP) + 1);
        BattleUIManager.Ins.UpdateMaxAP();
        CheckPerfect();
    }

    protected override void BreakCombo(int cardId)
    {
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.PHASE_ONE_BREAK);
        EndTap();
    }
}
