/*
 * Abstract Unity component that shows a hand of tappable cards from a pool keyed by index and laid
 * out by CardAlign. A tap raises game events, then the hint card decides whether the tap continues
 * a combo, and subclasses handle the right-tap and broken-combo cases. Card effects run over the
 * pool in index order behind the deck mask with the battle timer paused, then check whether AP is
 * full to end the round. Combo highlights follow BattleData's showHint setting or appear after a
 * hint delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(CardAlign))]
public abstract class DeckBase : MonoBehaviour {

    public BoxCollider2D m_deckMask;
    public UNOCardForTap m_cardPrefab;
    public CardAlign m_align;
	public UNOCard m_hintCard;
	public SimpleTimer m_hintTimer;
    /// <summary>
    /// Keys run 0, 1, 2… in deck order; the apply loops read indices 0 to Count-1, so the keys must
    /// stay contiguous.
    /// </summary>
    protected PrefabDict<UNOCardForTap> m_cardPool = new PrefabDict<UNOCardForTap>();

    protected virtual void Awake() {
        if (m_align == null) {
            m_align = GetComponent<CardAlign>();
        }
		m_cardPool.ReUse(gameObject, m_cardPrefab);
	}

    protected virtual void OnDestroy() {
        m_deckMask = null;
        m_cardPrefab = null;
        m_align = null;
		m_hintCard = null;
		m_cardPool.Destroy();
		m_cardPool = null;
		m_hintTimer = null;
	}
	protected virtual void Begin(params object[] objs) {
		ResetHint();
		gameObject.SetActive(true);
	}

    protected void Hide(params object[] objs) {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Ids follow list order, so a three-card list gives ids 0, 1 and 2, and each card reports its
    /// own id to TapCard.
    /// </summary>
    protected void CreateDeck(List<UNOData> unoList) {
		int id = 0;
		foreach (var uno in unoList) {
			var cardObj = m_cardPool.Produce(id);
            cardObj.UData = uno;
            cardObj.ID = id;
            cardObj.OnTap = TapCard;
            id++;
		}
		this.m_align.Reposition();
    }

    protected void RefreshDeck(params object[] objs) {
        foreach (var cObj in m_cardPool.Values) {
			cObj.Refresh();
        }
    }

    /// <summary>
    /// objs[0] must be a List&lt;UNOData&gt;. Only missing indices are produced, and existing cards
    /// are rebound in place.
    /// </summary>
    protected void NoteChangeDeck(params object[] objs) {
		var unoList = objs[0] as List<UNOData>;
		for(int i = 0; i < unoList.Count; i++) {
			if (!m_cardPool.ContainsKey(i)) {
                m_cardPool.Produce(i);
			}
            m_cardPool[i].UData = unoList[i];
            m_cardPool[i].ID = i;
            m_cardPool[i].OnTap = TapCard;
        }
        this.m_align.Reposition();
    }

    /// <summary>
    /// The events fire before ComboTest, while the hint card still holds the previous card.
    /// </summary>
    void TapCard(int id) {
        var tarCard = m_cardPool[id];

        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.DO_COMBO);
		EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.CONSUME_UNO_CARD, tarCard.UData, tarCard.transform.position);
		EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.COUNT_CARD_IN_ROW, tarCard.UData, true);

        if (ComboTest(tarCard.UData)) {
            TapRight(id);
        } else {
            BreakCombo(id);
        }
        UpdateHint();
    }

    /// <summary>
    /// Hiding the hint card makes ComboTest count the next tap as a combo start.
    /// </summary>
    void ResetHint() {
        m_hintCard.gameObject.SetActive(false);
        m_hintTimer.Cancel();
        ToggleHint(BattleData.Ins.Env.showHint);
    }

    /// <summary>
    /// With showHint off, highlights are cleared and only come back after HINT_TIME, unless the
    /// deck mask is already up.
    /// </summary>
    void UpdateHint() {
		if (BattleData.Ins.Env.showHint) {
            ShowHint();
		} else {
            ToggleHint(false);
			if (!m_deckMask.gameObject.activeSelf) {
                m_hintTimer.Begin(Define.HINT_TIME, ShowHint);
			}
		}
	}

    void ToggleHint(bool show) {
        foreach (var card in m_cardPool.Values) {
            card.ComboHint = show;
        }
    }

    /// <summary>
    /// The timer callback can arrive after the deck is hidden, so an inactive deck is skipped.
    /// </summary>
    void ShowHint() {
		if (!gameObject.activeSelf) {
			return;
		}

		foreach (var card in m_cardPool.Values) {
            card.ComboHint = m_hintCard.IsCombo(card.UData);
		}
	}

    /// <summary>
    /// Example: after ResetHint, tap A returns true and A becomes the hint card. Tap B then returns
    /// IsCombo(B) against A, and B replaces A.
    /// </summary>
    protected virtual bool ComboTest(UNOData unoData) {
        var isCombo = true;

		if (!m_hintCard.gameObject.activeSelf) {
            m_hintCard.gameObject.SetActive(true);
		} else {
            isCombo = m_hintCard.IsCombo(unoData);
        }

        m_hintCard.UData = unoData;
        return isCombo;
    }

    protected void CheckPerfect() {
		if (BattleData.Ins.IsFull(BStat.AP)) {
			EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.TAP_CARD_PERFECT);
			EndTap();
		}
    }

    /// <summary>
    /// IsTapEnd makes this run once per round; the mask stays up so no further taps land.
    /// </summary>
    protected void EndTap() {
        if (BattleData.Ins.IsTapEnd) {
            return;
        }
        BattleData.Ins.IsTapEnd = true;
        m_hintTimer.Cancel();
        m_deckMask.gameObject.SetActive(true);
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.END_ROUND);
    }

    /// <summary>
    /// The mask and timer pause stay in force until ApplyToUNO finishes and releases them.
    /// </summary>
    protected void DoSomethingToCards(UNOFitCondition condition, UNODoSomething doSomeThing) {
		m_deckMask.gameObject.SetActive(true);
		EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.TIMER_PAUSE);
        
        ResetHint();
        StartCoroutine(ApplyToUNO(condition, doSomeThing));
    }

    /// <summary>
    /// Waits Intreval after each matching card only, then 0.5 seconds after End before unmasking
    /// and resuming the timer.
    /// </summary>
    IEnumerator ApplyToUNO(UNOFitCondition cond, UNODoSomething thing) {
        thing.PlaySound();
        for (int i = 0; i < m_cardPool.Count; i++) {
            var uno = m_cardPool[i];
            if (cond.IsFit(uno)) {
                thing.Execute(uno);
                yield return new WaitForSeconds(thing.Intreval);
            }
        }
        thing.End();
        yield return new WaitForSeconds(0.5f);

        m_deckMask.gameObject.SetActive(false);
		EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.TIMER_CONTINUE);
		CheckPerfect();
    }

    protected void DoSomethingInstant(UNOFitCondition condition, UNODoSomething doSomeThing) {
        m_deckMask.gameObject.SetActive(true);
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.TIMER_PAUSE);

        ResetHint();
        ApplyToUNOInstant(condition, doSomeThing);
    }

    /// <summary>
    /// Same sweep as ApplyToUNO but with no waits, so it finishes and unmasks within the same call.
    /// </summary>
    void ApplyToUNOInstant(UNOFitCondition cond, UNODoSomething thing) {
        thing.PlaySound();
        for (int i = 0; i < m_cardPool.Count; i++) {
            var uno = m_cardPool[i];
            if (cond.IsFit(uno)) {
                thing.Execute(uno);
            }
        }
        thing.End();

        m_deckMask.gameObject.SetActive(false);
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.TIMER_CONTINUE);
        CheckPerfect();
    }

    /// <summary>
    /// Called after ComboTest has already made the tapped card the new hint card.
    /// </summary>
    protected abstract void TapRight(int cardId);
    protected abstract void BreakCombo(int cardId);
}
