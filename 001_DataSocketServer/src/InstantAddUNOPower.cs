/*
 * Queues m_power, flagged with m_strong, as a waiting power in UNOEnv.
 */
using UnityEngine;

public class InstantAddUNOPower : InstantEffect {
    public UNOPower m_power;
    public bool m_strong;

    public override void Execute(HeroParam owner) {
        UNOEnv.Ins.AddWaitingPower(m_power, m_strong);
    }
}
