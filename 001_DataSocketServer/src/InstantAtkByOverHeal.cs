/*
 * Turns the recorded overflow heal into one passive-skill attack by the owner. MakeAtk and SendAtk
 * are shared with the subclasses.
 */
using UnityEngine;

public class InstantAtkByOverHeal : InstantEffect {
    public float m_dmgPct;               //回復量相乘之攻擊力百分比
    public FaithSelector faithSelector;  //偵測到的信仰類型轉換之信仰
    public int hurtEffectId;             //受擊特效

    public override void Execute(HeroParam owner) {
        // OverHeal 300 at m_dmgPct 50 gives 150.
        int dmg = Mathf.RoundToInt(ConditionHelper.OverHeal * m_dmgPct / 100f); //累計溢出傷害計算
        HeroFaith faith = faithSelector.GetFaith(owner.Faith);
        AtkToMob atk = MakeAtk(faith, owner.CRace, dmg);
        SendAtk(owner, atk);
    }

    /// <summary>
    /// The four colored faiths give a single-target faith attack and NONE gives a single-target
    /// no-faith attack; any other value returns null, which SendAtk skips.
    /// </summary>
    protected AtkToMob MakeAtk(HeroFaith atkFaith, CharRace atkRace, int dmg) {
        switch (atkFaith) {
            case HeroFaith.RED:
            case HeroFaith.GREEN:
            case HeroFaith.BLUE:
            case HeroFaith.YELLOW:
                return new HeroFaithAtk(atkFaith, atkRace, dmg,
                                        AtkTargetCount.ONE, HeroFaith.NONE, AtkToMobType.FAITH);
            case HeroFaith.NONE:
                return new HeroNoFaithAtk(atkRace, dmg,
                                        AtkTargetCount.ONE, HeroFaith.NONE);
            default:
                return null;
        }
    }

    /// <summary>
    /// The hit effect id is stamped on the attack before the hero sends it.
    /// </summary>
    protected void SendAtk(HeroParam hero, AtkToMob atk) {
        if(atk != null) {
            atk.hurtEffectId = hurtEffectId;
            hero.DoPassiveSkillAtk(atk);
        }
    }
}
