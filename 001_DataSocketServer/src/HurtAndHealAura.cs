/*
 * After each hit on the team, heals by healFromHurtPct percent of that hit's final damage, shown
 * through healDisplay.
 */
using UnityEngine;

/// <summary>
/// 有人被攻撃時，血量一部份轉為給扌羅損血的LV回去
/// (限定是隊長或補扌羅手的技能，因為被傷害可能中毒之類的，成了一堆問題，[沒中毒就應該不吃LV，中毒就要吃LV，還要做出差異..])
/// </summary>
public class HurtAndHealAura : HurtAura
{
    public int healFromHurtPct;
    public HealingDisplay healDisplay;

    public HurtAndHealAura() { }

    protected override void DoSomething()
    {
        // Example: 20 percent of 57 damage is 11.4, which rounds to 11.
        float healFromHurtPts = healFromHurtPct / 100f * ConditionHelper.LastHurt.FinalDmg;
        healDisplay.Heal(Mathf.RoundToInt(healFromHurtPts));
    }

    public override bool IsBuff()
    {
        return true;
    }

}
