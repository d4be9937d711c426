/*
 * Timed aura form of the heavy attack. Each Execute schedules atkTimes damage calls using
 * atkMultiplier, each with its own attack effect, spaced atkInterval seconds apart.
 */
using UnityEngine;

public class MobHeavyAtkAura : MobAuraBase
{
    public float atkMultiplier;

    public int atkTimes;

    public float atkInterval; // sec

    MonsterUI mob;

    public MobHeavyAtkAura(int activeRound, MonsterUI mob, float atkMulti, int atkTimes, float interval, string iconName)
        : base(MobAuraType.HEAVY_ATK, activeRound, iconName)
    {
        this.mob = mob;
        this.atkMultiplier = atkMulti;
        this.atkTimes = atkTimes;
        this.atkInterval = interval;
    }

    ~MobHeavyAtkAura()
    {
        mob = null;
    }

    override public void Execute()
    {
        float invokeTime = 0f;
        for (int i = 0; i < atkTimes; ++i)
        {
            invokeTime = atkInterval * i;

            mob.Invoke("SendDmg", atkMultiplier, invokeTime);
            mob.Invoke("PlayEffect", mob.Template.AtkEffectId, invokeTime);

            // The first hit starts its attack animation at once and goes idle after 0.14 s. Later
            // hits start the attack 0.08 s early and go idle 0.07 s after, so the hit at 0.5 s
            // animates from 0.42 to 0.57 s.
            if (i == 0)
            {
                mob.Invoke("AnimAttack", invokeTime);
                mob.Invoke("AnimIdle", invokeTime + 0.14f);
            }
            else
            {
                mob.Invoke("AnimAttack", invokeTime - 0.08f);
                mob.Invoke("AnimIdle", invokeTime + 0.07f);
            }
        }
    }

    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new MobHeavyAtkTracer(mob.PosId, activeRound, atkMultiplier, atkTimes, atkInterval, iconName);
    }
}
