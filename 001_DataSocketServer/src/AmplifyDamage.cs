/*
 * Adds a bonus hit to a monster whenever it is hurt. Begin hooks MoreMamage onto the monster's
 * onHurt callback, and End unhooks it. Each qualifying hit spawns a separate damage, delivered
 * through OnlyHurt and then displayed. That damage is dmgPct percent of the hit's final damage and
 * can also be scaled by the monster's waiting rounds. MakeTracer captures the settings so the aura
 * can be saved.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmplifyDamage : MobAuraBase
{
    int dmgPct;

    AmpDmgFunction fnt;

    MonsterUI mob;

    int hurtEffectId;

    List<AtkToMobType> ignoreAtk;

    public AmplifyDamage(int activeRound, MonsterUI mob, int dmgPct, AmpDmgFunction fnt, int effId, List<AtkToMobType> ignoreAtk)
        : base(MobAuraType.AMPLIFY_DAMAGE, activeRound, string.Empty)
    {
        this.mob = mob;
        this.dmgPct = dmgPct;
        this.fnt = fnt;
        this.hurtEffectId = effId;
        this.ignoreAtk = ignoreAtk;
    }

    ~AmplifyDamage()
    {
        mob = null;
        ignoreAtk = null;
    }

    /// <summary>
    /// Attack types listed in ignoreAtk get no bonus, and a null list lets every type through.
    /// Example: dmgPct 50 and FinalDmg 200 give 100, which is rounded to an int after DmgFunction.
    /// </summary>
    void MoreMamage(AtkToMob atk)
    {
        if (ignoreAtk != null && ignoreAtk.Contains(atk.AtkType))
        {
            return;
        }

        float finalDmg = (dmgPct / 100.0f) * atk.FinalDmg;
        finalDmg = DmgFunction(finalDmg);

        HeroNoFaithAtk newDmg = new HeroNoFaithAtk(atk.DmgRace, Mathf.RoundToInt(finalDmg), AtkTargetCount.ONE, HeroFaith.NONE);
        newDmg.hurtEffectId = hurtEffectId;
        mob.OnlyHurt(newDmg);
        newDmg.DisplayDmg();
    }

    /// <summary>
    /// MOB_ROUND multiplies by the monster's WaitingRound, so 100 with 3 waiting rounds gives 300.
    /// Any other function returns the amount unchanged.
    /// </summary>
    private float DmgFunction(float srcDmg)
    {
        switch (fnt)
        {
            case AmpDmgFunction.MOB_ROUND:
                return srcDmg * mob.WaitingRound;
            default:
                return srcDmg;
        }
    }

    override public void Begin()
    {
        if (mob.onHurt == null)
        {
            mob.onHurt = new AtkToMobCallback(MoreMamage);
        }
        else
        {
            mob.onHurt += MoreMamage;
        }
    }

    override public void End()
    {
        mob.onHurt -= MoreMamage;
    }

    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new AmplifyDamageTracer(mob.PosId, activeRound, dmgPct, fnt, hurtEffectId, ignoreAtk);
    }
}
