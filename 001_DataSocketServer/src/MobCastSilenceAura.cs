/*
 * Silences casting through a shared counter. Begin increments BattleData's silenceCount and End
 * decrements it, so each overlapping silencing aura holds one count.
 */
using UnityEngine;

public class MobCastSilenceAura : MobAuraBase 
{
    public MobCastSilenceAura(int activeRound, string iconName)
        : base(MobAuraType.CAST_SILENCE, activeRound, iconName)
    {
    }

    override public void Begin()
    {
        BattleData.Ins.silenceCount++;
    }

    override public void End()
    {
        BattleData.Ins.silenceCount--;
    }

    override public void MakeTracer(MonsterUI mob)
    {
        tracer = new MobCastSilenceTracer(mob.PosId, activeRound, iconName);
    }
}
