/*
 * Counts the cards in the current explosion and queues a waiting color or power in UNOEnv, flagged
 * with m_strong, for every value that appears at least validCount times. The explode condition
 * picks which card field is counted. Both paths fill the same reused dictionary through CountOne.
 */
using System.Collections.Generic;
using UnityEngine;

public class InstantAddCardFromBomb : InstantEffect {
    public ExplodeCondition m_explodeCondition;
    public int validCount;
    public bool m_strong;

    /// <summary>
    /// Keyed by the enum value cast to int; it is created lazily and cleared before each count, so
    /// tallies don't carry over between runs.
    /// </summary>
    private Dictionary<int, int> dict = null;

    public override void Execute(HeroParam owner) {
        if (ConditionHelper.ExplodeUNOs.Count == 0) {
            return;
        }
        switch (m_explodeCondition) {
            case ExplodeCondition.SAME_COLOR:
                ValidateColor();
                break;
            case ExplodeCondition.SAME_IMAGE:
                ValidateImage();
                break;
            default:
                break;
        }
        
    }

    private void ValidateColor() {

        List<UNOCardForTap> unos = ConditionHelper.ExplodeUNOs;
        if (dict == null) {
            dict = new Dictionary<int, int>();
        }
        dict.Clear();
        foreach (UNOCardForTap un in unos) {
            CountOne((int)un.UData.UColor);
        }
        foreach (KeyValuePair<int, int> kvp in dict) {
            // With red, red, blue and validCount 2, only red is queued; if two values both meet
            // the count, both are queued.
            if (kvp.Value >= validCount) {
                UNOEnv.Ins.AddWaitingColor((UNOColor)kvp.Key, m_strong);
            }
        }
    }
    
    private void ValidateImage() {

        List<UNOCardForTap> unos = ConditionHelper.ExplodeUNOs;
        if (dict == null) {
            dict = new Dictionary<int, int>();
        }
        dict.Clear();
        foreach (UNOCardForTap un in unos) {
            CountOne((int)un.UData.Power);
        }
        foreach (KeyValuePair<int, int> kvp in dict) {
            if (kvp.Value >= validCount) {
                UNOEnv.Ins.AddWaitingPower((UNOPower)kvp.Key, m_strong);
            }
        }
    }

    private void CountOne(int key) {
        if (dict.ContainsKey(key)) {
            dict[key]++;
        }
        else {
            dict.Add(key, 1);
        }
    }
}
