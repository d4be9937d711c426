using UnityEngine;

/// <summary>
/// Does nothing until its last round, then deals the monster's whole current HP to itself.
/// </summary>
public class MobSelfBombAura : MobAuraBase
{
    MonsterUI mob;

    public MobSelfBombAura(int activeRound, MonsterUI mob, string iconName)
        : base(MobAuraType.SELF_BOMB, activeRound, iconName)
    {
        this.mob = mob;
    }

    ~MobSelfBombAura()
    {
        mob = null;
    }

    override public void Execute()
    {
        if (activeRound > 1)
        {
            return;
        }

        AtkToMob atk = new HeroRealAtk(mob.HP, AtkTargetCount.ONE, HeroFaith.NONE);
        mob.HurtAndDisplay(atk);
    }

    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new MobSelfBombTracer(mob.PosId, activeRound, iconName);
    }
}
