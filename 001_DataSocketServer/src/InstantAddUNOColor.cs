/*
 * Queues m_color, flagged with m_strong, as a waiting color in UNOEnv.
 */
using UnityEngine;

public class InstantAddUNOColor : InstantEffect {
    public UNOColor m_color;
    public bool m_strong;

    public override void Execute(HeroParam owner) {
        UNOEnv.Ins.AddWaitingColor(m_color, m_strong);
    }
}
