/*
 * One-off action that heals the launching monster by the fixed healPoint.
 */
using UnityEngine;

public class MobHealFixedPoint : MobAction 
{
    public int healPoint;

    public override void Launch(MonsterUI mob)
    {
        mob.Heal(healPoint);
    }
}
