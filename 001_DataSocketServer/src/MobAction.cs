/*
 * Monster actions are ScriptableObject assets whose Launch performs a one-off effect, and
 * PlayEffect is an optional visual hook that is empty by default. Each attack here builds a
 * MobFixedPointAtk and sends it to the player through the launching monster.
 */
using UnityEngine;

public abstract class MobAction : ScriptableObject 
{
    public abstract void Launch(MonsterUI mob);

    public virtual void PlayEffect(MonsterUI mob)
    {
        // NO NEED TO IMPLEMENT
    }
}

public class MobAtkHPPercent : MobAction
{
    [Range(1, 100)]
    public int percent;

    public override void Launch(MonsterUI mob)
    {
        // Percent of the player's max HP, so 15 of 1000 is 150.
        int dmg = Mathf.RoundToInt(BattleData.Ins.Max(BStat.HP) * (float)percent / 100f);

        MobFixedPointAtk atk = new MobFixedPointAtk(dmg);
        mob.SendDmgToPlayer(atk);
    }
}

public class MobAtkPlayerShield : MobAction
{
    public override void Launch(MonsterUI mob)
    {
        int dmg = BattleData.Ins.Cur(BStat.SHIELD);

        // With no shield there is nothing to match, so no attack is sent.
        if (dmg == 0)
        {
            return;
        }

        MobFixedPointAtk atk = new MobFixedPointAtk(dmg);
        mob.SendDmgToPlayer(atk);
    }
}

public class MobAtkSetHP : MobAction
{
    public int hpPoint;

    public bool ignoreShield = true;

    public override void Launch(MonsterUI mob)
    {
        // Nothing happens when HP is already at or under hpPoint. Otherwise the hit is the gap: HP
        // 800 with hpPoint 300 sends 500.
        if (BattleData.Ins.Cur(BStat.HP) <= hpPoint)
        {
            return;
        }

        int dmg = BattleData.Ins.Cur(BStat.HP) - hpPoint;

        MobFixedPointAtk atk = new MobFixedPointAtk(dmg);
        atk.ignoreShield = ignoreShield;
        mob.SendDmgToPlayer(atk);
    }
}
