/*
 * Answers each hit with a counterattack worth atkFromHurtPct percent of the damage taken, sent at
 * the monster that last attacked, with the stored faith and race.
 */
using UnityEngine;

public class HurtAndStrikeBackAura : HurtAura
{
    public HeroFaith atkFaith;
    public CharRace atkRace;

    public int atkFromHurtPct;
    public int hurtEffectId;

    public HurtAndStrikeBackAura() { }

    protected override void DoSomething()
    {
        // No counter is made once the team is dead.
        if (BattleData.Ins.IsDead) return;
        // A hit that was itself a counter does not start another, so two strike-back auras cannot
        // bounce back and forth.
        if (ConditionHelper.LastHurt.counterAtk) return;

        float dmgFromHurtPts = atkFromHurtPct / 100f * ConditionHelper.LastHurt.FinalDmg;
        int counterDmg = Mathf.RoundToInt(dmgFromHurtPts);

        // Example: 10 percent of 4 damage rounds to 0, so no attack is made.
        if (counterDmg == 0) return;

        AtkToMob atk = null;
        // LENGTH means no counter, NONE builds a faithless attack, and any other faith builds a
        // faith attack.
        if (atkFaith == HeroFaith.LENGTH)
        {
            return;
        }
        else if (atkFaith == HeroFaith.NONE)
        {
            atk = new HeroNoFaithAtk(atkRace, counterDmg, AtkTargetCount.ONE, HeroFaith.NONE);
        }
        else
        {
            atk = new HeroFaithAtk(atkFaith, atkRace, counterDmg, AtkTargetCount.ONE, HeroFaith.NONE, AtkToMobType.FAITH); 
        }

        atk.counterAtk = true;				//實涼不能出現strike back反擊再反擊
        atk.hurtEffectId = hurtEffectId; 	//for heavy wound
        // The counter goes to the last attacking monster's HurtAndDisplay through Invoke with a
        // 0.3 delay.
        ConditionHelper.LastAtkMob.Invoke("HurtAndDisplay", atk, 0.3f);
    }

    public override bool IsBuff()
    {
        return true;
    }

}
