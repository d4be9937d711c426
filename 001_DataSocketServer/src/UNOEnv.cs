using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// How the battle's new cards are made: the chance of each colour and power, the strong chance of
/// each colour plus a one-time extra, cards waiting to come out next, and special rules that
/// change every new card. showHint marks the cards that may follow the last one.
/// </summary>
public class UNOEnv
{
    public bool showHint = true;

    float[] colorChance = new float[4];
    float[] powerChance = new float[(int)UNOPower.LENGTH];
    int[] strongColorPct = new int[4];
    int onceStrongPct;
    List<UNOData> waiting = new List<UNOData>();
    List<UNORuleAura> rules = new List<UNORuleAura>();

    static UNOEnv ins;
    public static UNOEnv Ins { get { return ins ?? (ins = new UNOEnv()); } }

    UNOEnv()
    {
        InitColorChance();
        InitPowerChance();
    }

    public void InitColorChance()
    {
        Spread(colorChance, -1, 0f);
    }

    public void InitPowerChance()
    {
        Spread(powerChance, -1, 0f);
    }

    /// <summary>
    /// The colour gets chancePct and the others share the rest, e.g. 40 leaves 20 to each other.
    /// </summary>
    public void ModColorChance(UNOColor color, float chancePct)
    {
        Spread(colorChance, ColorIdx(color), chancePct);
    }

    public void ModPowerChance(UNOPower power, float chancePct)
    {
        Spread(powerChance, (int)power, chancePct);
    }

    public void ModStrongColorPct(UNOColor color, int addPct)
    {
        strongColorPct[ColorIdx(color)] += addPct;
    }

    /// <summary>
    /// Raises the strong chance of the next card only.
    /// </summary>
    public void AddOnceStrongPct(int pct)
    {
        onceStrongPct += pct;
    }

    /// <summary>
    /// The next new card has this colour; its power is drawn as usual.
    /// </summary>
    public void AddWaitingColor(UNOColor color, bool strong)
    {
        waiting.Add(new UNOData { UColor = color, Power = UNOPower.DONT_CARE, Strong = strong });
    }

    public void AddWaitingPower(UNOPower power, bool strong)
    {
        waiting.Add(new UNOData { UColor = UNOColor.DONT_CARE, Power = power, Strong = strong });
    }

    public void AddSpecialRule(UNORuleAura rule)
    {
        rules.Add(rule);
    }

    public void RemoveSpecialRule(UNORuleAura rule)
    {
        rules.Remove(rule);
    }

    /// <summary>
    /// A waiting card first, else a drawn one; then every special rule in the order added.
    /// </summary>
    public UNOData MakeData()
    {
        UNOData data = new UNOData { UColor = UNOColor.DONT_CARE, Power = UNOPower.DONT_CARE };
        if (waiting.Count > 0)
        {
            data = waiting[0];
            waiting.RemoveAt(0);
        }
        if (data.UColor == UNOColor.DONT_CARE)
        {
            data.UColor = (UNOColor)(1 << Draw(colorChance));
        }
        if (data.Power == UNOPower.DONT_CARE)
        {
            data.Power = (UNOPower)Draw(powerChance);
        }
        data.Strong |= Random.Range(0, 100) < strongColorPct[ColorIdx(data.UColor)] + onceStrongPct;
        onceStrongPct = 0;
        foreach (UNORuleAura rule in rules)
        {
            data = rule.Apply(data);
        }
        return data;
    }

    static int ColorIdx(UNOColor color)
    {
        int idx = 0;
        while (idx < 3 && ((int)color >> idx & 1) == 0)
        {
            idx++;
        }
        return idx;
    }

    static void Spread(float[] chances, int idx, float pct)
    {
        for (int i = 0; i < chances.Length; i++)
        {
            chances[i] = idx < 0 ? 100f / chances.Length : i == idx ? pct : (100f - pct) / (chances.Length - 1);
        }
    }

    static int Draw(float[] chances)
    {
        float roll = Random.Range(0f, 100f);
        for (int i = 0; i < chances.Length - 1; i++)
        {
            roll -= chances[i];
            if (roll < 0f)
            {
                return i;
            }
        }
        return chances.Length - 1;
    }
}
