/*
 * One card of the match grid. The coordinate SetUp places the card, starts it hidden and stores
 * its tap callback; the two-argument SetUp deals a new face value and leaves the card shown.
 * SetStat records the state, and UpdateStat applies it. Plain cards set m_data.Strong (true while
 * hidden, false while shown) and re-render with a flip. Cards turned into items by SetItem stay
 * revealed and only toggle hintFrame. Take plays the tap effect and then deactivates the card.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchCard : UNOCard {
    public delegate void TapCallback(MatchCard card);
    private int m_x;
    private int m_y;

    private MatchCardStat m_stat;
    private bool m_bItem;

    private Dictionary<MatchDirection,MatchCard>m_link = new Dictionary<MatchDirection, MatchCard>();
    public MatchCardStat Stat { get { return m_stat; } }

    /// <summary>
    /// Grid coordinates as given to SetUp; the board picks an item row by comparing Pos.y.
    /// </summary>
    public Vector2 Pos { get { return new Vector2(m_x, m_y); } }

    public TweenPosition m_posTween;
    public TweenRotation m_flipTween;

    public GameObject hintFrame;

    private TapCallback onTap;

    public void SetUp(UNOPower a_pw, UNOColor a_co,int a_x,int a_y,TapCallback a_callback) {
        m_stat = MatchCardStat.Hide;
        m_bItem = false;
        hintFrame.SetActive(false);
        gameObject.SetActive(true);
        m_x = a_x;
        m_y = a_y;
        onTap = a_callback;
        MoveTo(m_x, m_y, true);
        UNOData t_data;
        t_data.UColor = a_co;
        t_data.Power = a_pw;
        t_data.Strong = true;
        t_data.lineOrder = 0;
        t_data.Bad = UNOBad.NOT_BAD;
        UData = t_data;
    }

    public void SetUp(UNOPower a_pw, UNOColor a_co) {
        m_stat = MatchCardStat.Show;
        m_bItem = false;
        hintFrame.SetActive(false);
        gameObject.SetActive(true);
        UNOData t_data;
        t_data.UColor = a_co;
        t_data.Power = a_pw;
        t_data.Strong = false;
        t_data.lineOrder = 0;
        t_data.Bad = UNOBad.NOT_BAD;
        UData = t_data;
    }

    /// <summary>
    /// Instant placement is Root + x·Offset_X + y·Offset_Y; for x = 2, y = 1 that gives (-55, 440),
    /// so higher rows sit lower on screen.
    /// </summary>
    public void MoveTo(int a_x,int a_y,bool a_bInsant) {
        if(a_bInsant) {
            transform.localPosition = MatchDefine.Root
                            + a_x * MatchDefine.Offset_X
                            + a_y * MatchDefine.Offset_Y;
        } else {
            
        }
    }

    public void SetStat(MatchCardStat a_stat) {
        m_stat = a_stat;
        UpdateStat();
    }

    private void UpdateStat() {
        // Item cards never flip back face down: Hide only clears the hint frame, and reveals the
        // card if it is still hidden.
        if(m_bItem) {
            switch(m_stat) {
                case MatchCardStat.Hide:
                    hintFrame.SetActive(false);
                    if(m_data.Strong) {
                        m_data.Strong = false;
                        UIUpdate();
                        PlayTapEffect();
                    }
                    break;
                case MatchCardStat.Show:
                    hintFrame.SetActive(true);
                    break;
                case MatchCardStat.Take:
                    // The effect plays before deactivation because PlayTapEffect skips inactive
                    // objects.
                    PlayTapEffect();
                    gameObject.SetActive(false);
                    break;
            }
        } else {
            switch (m_stat) {
                case MatchCardStat.Hide:
                    m_data.Strong = true;
                    UIUpdate();
                    break;
                case MatchCardStat.Show:
                    m_data.Strong = false;
                    UIUpdate();
                    PlayTapEffect();
                    break;
                case MatchCardStat.Take:
                    PlayTapEffect();
                    gameObject.SetActive(false);
                    break;
            }
        }
    }

    protected override void UIUpdate() {
        base.UIUpdate();
        Flip();
    }

    private void Flip() {
        m_flipTween.ResetToBeginning();
        m_flipTween.PlayForward();
    }

    public void OnClick() {
        onTap(this);
    }

    private void PlayTapEffect() {
        if(gameObject.activeSelf)
            UIEffectCenter.Ins.PlayOnWorldPos(UIEffectTiming.TAP_CARD, transform.position);
    }

    /// <summary>
    /// SetStat runs before m_bItem is set, so the reveal takes the plain-card path (Strong false,
    /// flip, effect); a second call does nothing.
    /// </summary>
    public void SetItem() {
        if(!m_bItem) {
            SetStat(MatchCardStat.Show);
            m_bItem = true;
        }
    }
}
