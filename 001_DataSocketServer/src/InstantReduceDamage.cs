/*
 * Adds m_reducePct under key m_groupId to the battle's instant damage percent.
 */
using UnityEngine;

public class InstantReduceDamage : InstantEffect {
    public int m_reducePct;
    public int m_groupId;

    public override void Execute(HeroParam owner) {
        BattleData.Ins.instantDmgPct.AddVal(m_groupId, m_reducePct);
    }
}
