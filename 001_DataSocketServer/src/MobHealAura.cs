/*
 * Each Execute changes the monster's HP by healHp. A positive value heals it, a negative value
 * deals its absolute value as a displayed real hit (-30 deals 30), and zero does nothing.
 */
using UnityEngine;

public class MobHealAura : MobAuraBase
{
    public int healHp;

    MonsterUI mob;

    public MobHealAura(int activeRound, MonsterUI mob, int healHp, string iconName)
        : base(MobAuraType.HEAL, activeRound, iconName)
    {
        this.mob = mob;
        this.healHp = healHp;
    }

    ~MobHealAura()
    {
        mob = null;
    }

    override public void Execute()
    {
        if (healHp > 0)
        {
            mob.Heal(healHp);
        }
        else if (healHp < 0)
        {
            AtkToMob atk = new HeroRealAtk(Mathf.Abs(healHp), AtkTargetCount.ONE, HeroFaith.NONE);
            mob.HurtAndDisplay(atk);
        }
    }

    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new MobHealTracer(mob.PosId, activeRound, healHp, iconName);
    }
}
