/*
 * Adds the configured float amount of anger to battle data, ignoring the owner.
 */
using UnityEngine;

public class InstantAddAnger : InstantEffect {
    public float m_addValue;

    public override void Execute(HeroParam owner) {
        BattleData.Ins.AddAnger(m_addValue);
    }
}
