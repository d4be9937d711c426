using System;

/// <summary>
/// Tracer of an aura on the whole team: only the caster and the aura index are kept.
/// </summary>
[Serializable]
public abstract class TeamAuraTracer : AuraTracer
{
    protected TeamAuraTracer() { }

    protected TeamAuraTracer(int casterIdx, int auraIdx) : base(casterIdx, auraIdx) { }

    protected TeamAuraTracer(TeamAuraTracer tracer) : base(tracer) { }
}
