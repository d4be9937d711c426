/*
 * Adds the integer m_addValue to battle data's SP.
 */
using UnityEngine;

public class InstantAddSP : InstantEffect {
    public int m_addValue;

    public override void Execute(HeroParam owner) {
        BattleData.Ins.AddSP(m_addValue);
    }
}
