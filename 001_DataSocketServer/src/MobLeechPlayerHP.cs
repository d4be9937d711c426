/*
 * One-off version of the leech: it hits the player for percent of max HP and heals the monster by
 * the same amount.
 */
using UnityEngine;

public class MobLeechPlayerHP : MobAction 
{
    [Range(1, 100)]
    public int percent;

    public override void Launch(MonsterUI mob)
    {
        int dmg = Mathf.RoundToInt(BattleData.Ins.Max(BStat.HP) * (float)percent / 100f);

        MobFixedPointAtk atk = new MobFixedPointAtk(dmg);
        mob.SendDmgToPlayer(atk);
        mob.Heal(dmg);
    }
}
