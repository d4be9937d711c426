using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts this round's taps (combo, and normal and strong cards of each faith) and turns them into
/// a hero's attack. A four-colour card counts for every faith.
/// </summary>
public class BattleFormula : MonoBehaviour
{
    /// <summary>
    /// Percent a strong card is worth against a normal card's 100.
    /// </summary>
    public int strongPct = 200;
    /// <summary>
    /// Extra percents for strong cards from auras; each one adds to strongPct.
    /// </summary>
    public List<int> strongAddUpPct = new List<int>();

    int combo;
    int[] normalHits = new int[(int)HeroFaith.LENGTH];
    int[] strongHits = new int[(int)HeroFaith.LENGTH];

    static BattleFormula m_instance;
    public static BattleFormula Ins { get { return m_instance; } }

    void Awake()
    {
        m_instance = this;
    }

    void Start()
    {
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.BEGIN_ROUND, ResetRound);
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.DO_COMBO, AddCombo);
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.PHASE_ONE_BREAK, BreakCombo);
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.CONSUME_UNO_CARD, CountCard);
    }

    void OnDestroy()
    {
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.BEGIN_ROUND, ResetRound);
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.DO_COMBO, AddCombo);
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.PHASE_ONE_BREAK, BreakCombo);
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.CONSUME_UNO_CARD, CountCard);
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    public int ComboCount { get { return combo; } }

    public int NormalHitCount(HeroFaith faith)
    {
        return faith < HeroFaith.LENGTH ? normalHits[(int)faith] : 0;
    }

    public int StrongHitCount(HeroFaith faith)
    {
        return faith < HeroFaith.LENGTH ? strongHits[(int)faith] : 0;
    }

    /// <summary>
    /// Attack times the cards of the hero's faith: ATK 100 with 3 normal and 1 strong card at 200
    /// percent gives 500.
    /// </summary>
    public int HeroAtk(HeroParam hero, float atk)
    {
        int pct = strongPct;
        foreach (int add in strongAddUpPct)
        {
            pct += add;
        }
        float times = NormalHitCount(hero.Faith) + StrongHitCount(hero.Faith) * pct / 100f;
        return Mathf.RoundToInt(atk * times);
    }

    void ResetRound(params object[] objs)
    {
        combo = 0;
        System.Array.Clear(normalHits, 0, normalHits.Length);
        System.Array.Clear(strongHits, 0, strongHits.Length);
    }

    void AddCombo(params object[] objs)
    {
        combo++;
    }

    void BreakCombo(params object[] objs)
    {
        combo = 0;
    }

    /// <summary>
    /// The first argument is the tapped card's UNOData.
    /// </summary>
    void CountCard(params object[] objs)
    {
        UNOData data = (UNOData)objs[0];
        int[] hits = data.Strong ? strongHits : normalHits;
        for (int i = 0; i < hits.Length; i++)
        {
            if (((int)data.UColor & (1 << i)) != 0)
            {
                hits[i]++;
            }
        }
    }
}
