/*
 * Each Execute deals dmg to the monster as a real hit with the given hurt effect and displays it.
 * It then heals the player through SkillHeal by that same fixed dmg, whatever the hit actually
 * removed.
 */
using UnityEngine;

public class Leech : MobAuraBase
{
    int dmg;

    MonsterUI mob;

    int hurtEffectId;

    public Leech(int activeRound, MonsterUI mob, int dmg, int effId)
        : base(MobAuraType.LEECH, activeRound, string.Empty)
    {
        this.mob = mob;
        this.dmg = dmg;
        this.hurtEffectId = effId;
    }

    ~Leech()
    {
        mob = null;
    }

    override public void Execute()
    {
        AtkToMob newDmg = new HeroRealAtk(dmg, AtkTargetCount.ONE, HeroFaith.NONE);
        newDmg.hurtEffectId = hurtEffectId;
        mob.Hurt(newDmg);
        newDmg.DisplayDmg();

        BattleData.Ins.SkillHeal(dmg);
    }

    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new LeechTracer(mob.PosId, activeRound, dmg, hurtEffectId);
    }
}
