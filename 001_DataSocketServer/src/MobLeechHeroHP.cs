/*
 * Each Execute takes leechPct percent of the player's max HP as a fixed-point hit and heals the
 * monster by that same amount. For example, 5 percent of 1000 takes and heals 50, whatever the hit
 * actually removed.
 */
using UnityEngine;

public class MobLeechHeroHP : MobAuraBase
{
    int leechPct;

    MonsterUI mob;

    public MobLeechHeroHP(int activeRound, MonsterUI mob, int leechPct, string iconName)
        : base(MobAuraType.LEEH_HERO_HP, activeRound, iconName)
    {
        this.mob = mob;
        this.leechPct = leechPct;
    }

    ~MobLeechHeroHP()
    {
        mob = null;
    }

    override public void Execute()
    {
        float dmgFloat = (float)BattleData.Ins.Max(BStat.HP) * leechPct / 100f;
        int dmg = Mathf.RoundToInt(dmgFloat);

        MobFixedPointAtk atk = new MobFixedPointAtk(dmg);
        mob.SendDmgToPlayer(atk);
        mob.Heal(dmg);
    }

    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new MobLeechHeroHPTracer(mob.PosId, activeRound, leechPct, iconName);
    }
}
