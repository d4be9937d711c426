/*
 * A positive m_addVal adds qi; otherwise its absolute value is used up, so -3 uses 3.
 */
using UnityEngine;

public class InstantAddQi : InstantEffect {
    public int m_addVal;

    public override void Execute(HeroParam owner) {
        if (m_addVal > 0)
            BattleData.Ins.AddQi(m_addVal);
        else
            BattleData.Ins.UseQi(Mathf.Abs(m_addVal));
    }
}
