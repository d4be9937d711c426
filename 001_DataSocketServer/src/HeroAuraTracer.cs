using System;

/// <summary>
/// Tracer of an aura put on one hero: keeps the target's team position beside the caster's.
/// </summary>
[Serializable]
public abstract class HeroAuraTracer : AuraTracer
{
    public int targetIdx;

    protected HeroAuraTracer() { }

    protected HeroAuraTracer(int casterIdx, int targetIdx, int auraIdx) : base(casterIdx, auraIdx)
    {
        this.targetIdx = targetIdx;
    }

    protected HeroAuraTracer(HeroAuraTracer tracer) : base(tracer)
    {
        targetIdx = tracer.targetIdx;
    }

    public HeroParam Target
    {
        get { return BattleData.Ins.Hero(targetIdx); }
    }
}
