/*
 * Passes a heal amount to battle data as an immediate skill heal or a delayed-display heal, by
 * type; other types do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class HealingDisplay {
    public HealDisplayType type;

    public void Heal(int val) {
        switch (type) {
            case HealDisplayType.INSTANT:
                BattleData.Ins.SkillHeal(val);
                break;
            case HealDisplayType.LATE:
                BattleData.Ins.HealWithDisplayLater(val);
                break;
            default:
                break;
        }
    }
}
