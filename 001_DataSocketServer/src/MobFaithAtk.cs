/*
 * Scales incoming damage by a per-faith factor, then a global factor, rounding after each step,
 * and uses the result as the final damage.
 */
using UnityEngine;

public class MobFaithAtk : AtkToPlayer {
    public MobFaithAtk(HeroFaith faith, int dmg) : base(faith, dmg) {

    }

    protected override void CalcDamage() {
        CalcFaithReduce();
        CalcFinalReduce();

        finalDmg = srcDmg;
    }

    private void CalcFaithReduce() {
        int tempFaith = (int)dmgFaith;
        // A faith index past the end of the table gets only the global factor.
        if (tempFaith >= BattleData.Ins.m_faithDmgPct.Count) {
            return;
        }
        DamageReduce(BattleData.Ins.m_faithDmgPct[tempFaith].Val);
    }

    private void CalcFinalReduce() {
        DamageReduce(BattleData.Ins.m_dmgPct.Val);
    }

    public override void DamageReduce(float factor) {
        // Rounding happens at each step: 10 × 0.86 gives 9, then 9 × 0.6 gives 5.
        srcDmg = Mathf.RoundToInt(srcDmg * factor);
    }
}
