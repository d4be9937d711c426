/*
 * Caps how much damage a monster can take per round. remainDmg is refilled to maxDmg on
 * construction and on every BEGIN_ROUND event, and CalculateDmg hands out at most what is left.
 */
using UnityEngine;

public class MobLockHPAura : MobAuraBase 
{
    int maxDmg;

    int remainDmg;

    public MobLockHPAura(int activeRound, int maxDmg, string iconName)
        : base(MobAuraType.LOCK_HP, activeRound, iconName)
    {
        this.maxDmg = maxDmg;
        this.ResetDmg();

        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.BEGIN_ROUND, ResetDmg);
    }

    ~MobLockHPAura()
    {
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.BEGIN_ROUND, ResetDmg);
    }

    public override void MakeTracer(MonsterUI mob)
    {
        tracer = new MobLockHPTracer(mob.PosId, activeRound, maxDmg, iconName);
    }

    void ResetDmg(params object[] obj)
    {
        remainDmg = maxDmg;
    }

    /// <summary>
    /// With maxDmg 100, three hits of 60 return 60, then 40, then 0.
    /// </summary>
    public int CalculateDmg(int srcDmg)
    {
        int dmg = srcDmg;

        if (remainDmg < srcDmg)
        {
            dmg = remainDmg;
            remainDmg = 0;
        }
        else
        {
            remainDmg -= srcDmg;
        }

        return dmg;
    }
}
