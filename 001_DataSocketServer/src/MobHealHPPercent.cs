/*
 * Heals the monster by percent of its max HP, so 10 of 2000 is 200. Nothing happens when HP is
 * already full.
 */
using UnityEngine;

public class MobHealHPPercent : MobAction 
{
    [Range(1, 100)]
    public int percent;

    public override void Launch(MonsterUI mob)
    {
        if (mob.MaxHP == mob.HP)
        {
            return;
        }

        int healPoint = Mathf.RoundToInt(mob.MaxHP * (float)percent / 100f);
        mob.Heal(healPoint);
    }
}
