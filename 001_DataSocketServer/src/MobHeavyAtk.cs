/*
 * Multi-hit attack action that schedules atkTimes delayed calls on the monster, spaced atkInterval
 * seconds apart.
 */
using UnityEngine;

public class MobHeavyAtk : MobAction
{
    public float atkMultiplier = 2f;

    public int atkTimes = 1;

    public float atkInterval = 0.5f; // sec

    public override void PlayEffect(MonsterUI mob)
    {
        for (int i = 0; i < atkTimes; ++i)
        {
            mob.Invoke("PlayEffect", mob.Template.AtkEffectId, atkInterval * i);
        }
    }

    public override void Launch(MonsterUI mob)
    {
        float invokeTime = 0f;
        // With 3 hits at 0.5 s, the damage calls land at 0, 0.5 and 1.0 s. Each hit after the
        // first also starts an attack animation 0.08 s early and returns to idle 0.07 s after its
        // hit.
        for (int i = 0; i < atkTimes; ++i)
        {
            invokeTime = atkInterval * i;

            mob.Invoke("SendDmg", atkMultiplier, invokeTime);

            if (i > 0)
            {
                mob.Invoke("AnimAttack", invokeTime - 0.08f);
                mob.Invoke("AnimIdle", invokeTime + 0.07f);
            }
        }
    }
}
