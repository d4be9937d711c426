using System;
using System.Xml.Serialization;

/// <summary>
/// Saved record of a hero or team aura, kept by BattleRecover so a resumed battle can rebuild the
/// aura from its caster's skill. Heroes are saved by team position, the aura by its index in the
/// skill's aura list. Every concrete tracer is listed with XmlInclude for XmlSerializer.
/// </summary>
[Serializable]
[XmlInclude(typeof(HeroASAuraTracer))]
[XmlInclude(typeof(HeroPSAuraTracer))]
[XmlInclude(typeof(TeamASAuraTracer))]
[XmlInclude(typeof(TeamPSAuraTracer))]
public abstract class AuraTracer
{
    public int casterIdx;
    public int auraIdx;
    public int delayRound;
    public int activeRound;
    /// <summary>
    /// Extra state of the aura, such as the uses left of a CustomTimesAura.
    /// </summary>
    public string customData;

    protected AuraTracer() { }

    protected AuraTracer(int casterIdx, int auraIdx)
    {
        this.casterIdx = casterIdx;
        this.auraIdx = auraIdx;
    }

    protected AuraTracer(AuraTracer tracer)
    {
        casterIdx = tracer.casterIdx;
        auraIdx = tracer.auraIdx;
        delayRound = tracer.delayRound;
        activeRound = tracer.activeRound;
        customData = tracer.customData;
    }

    public HeroParam Caster
    {
        get { return BattleData.Ins.Hero(casterIdx); }
    }

    protected HeroParam caster
    {
        get { return Caster; }
    }

    public void SaveRound(int delayRound, int activeRound)
    {
        this.delayRound = delayRound;
        this.activeRound = activeRound;
    }

    /// <summary>
    /// Rebuilds the aura; nothing happens when the caster is gone.
    /// </summary>
    public void Recover()
    {
        if (Caster != null)
        {
            Apply();
        }
    }

    protected abstract void Apply();
}
