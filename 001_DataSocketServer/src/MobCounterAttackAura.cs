/*
 * Makes a monster strike back when it is hit. Begin hooks DoCounter onto onDisplayHurt, and End
 * unhooks it. For matching attack types, DoCounter builds a counter attack sized from the hit and
 * has the monster perform it at once.
 */
using UnityEngine;

public class MobCounterAttackAura : MobAuraBase
{
    public CounterDmgType counterType;

    public int counterPct;

    public int atkTypeMask;

    MonsterUI mob;


    public MobCounterAttackAura(int activeRound, MonsterUI mob, CounterDmgType counterType, int counterPct, int atkTypeMask, string iconName)
        : base(MobAuraType.COUNTER_ATTACK, activeRound, iconName)
    {
        this.mob = mob;

        this.counterType = counterType;
        this.counterPct = counterPct;
        this.atkTypeMask = atkTypeMask;
    }

    ~MobCounterAttackAura()
    {
        mob = null;
    }

    void DoCounter(ToMobDmg tmd)
    {
        // Hits that are themselves counters are ignored, so a counter never triggers another
        // counter.
        if (tmd.counterAtk)
        {
            return;
        }

        // atkTypeMask is a bit mask tested against the attack type's value. A monster that is not
        // alive does not retaliate.
        if (((atkTypeMask & (int)tmd.atkType) > 0) && mob.Alive)
        {
            MobActSendCounterAtk counterAtk = new MobActSendCounterAtk();

            // The counter is counterPct percent of either the displayed or the dealt damage, so 25
            // of 200 gives 50. Any other counter type leaves atkDmg unset.
            switch (counterType)
            {
                case CounterDmgType.DISPLAY_DAMAGE:
                    counterAtk.atkDmg = Mathf.RoundToInt(tmd.displayDmg * (float)counterPct / 100f);
                    break;

                case CounterDmgType.DEAL_DAMAGE:
                    counterAtk.atkDmg = Mathf.RoundToInt(tmd.dealDmg * (float)counterPct / 100f);
                    break;
            }

            mob.DoInstanceAct(counterAtk);
        }
    }

    override public void Begin()
    {
        if (mob.onDisplayHurt == null)
        {
            mob.onDisplayHurt = new MobDisplayDmgCallback(DoCounter);
        }
        else
        {
            mob.onDisplayHurt += DoCounter;
        }
    }

    override public void End()
    {
        mob.onDisplayHurt -= DoCounter;
    }

    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new MobCounterAttackTracer(mob.PosId, activeRound, counterType, counterPct, atkTypeMask, iconName);
    }
}
