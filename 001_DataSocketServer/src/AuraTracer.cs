/*
 * Four concrete tracers each find a caster's active or passive skill template and pass themselves
 * to the matching aura setting's Recover. Each Apply looks up the caster through BattleData.Ins by
 * the saved position, reads the template and checks the saved index against its hero or team aura
 * list. A missing template, an index past the end of the list or a null entry makes Apply return
 * and do nothing. The round counters and customData are kept on AuraTracer and carried over by the
 * copy constructors.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class HeroASAuraTracer : HeroAuraTracer
{
   

    /// <summary>
    /// XmlSerializer needs this public parameterless constructor so it can create the object before
    /// it fills in the fields.
    /// </summary>
    public HeroASAuraTracer()
    {

    }

    public HeroASAuraTracer(int casterIdx, int targetIdx, int auraIdx) :
        base(casterIdx, targetIdx, auraIdx)
    {

    }

    public HeroASAuraTracer(HeroASAuraTracer tracer) :base(tracer)
    {
        
    }

    protected override void Apply()
    {

        SkillTemplate st = caster.ASTemplate;

        if (st == null)
        {
            return;
        }

        // auraIdx counts from zero. With two auras, only 0 and 1 get past this check, and 2
        // returns here.
        if(auraIdx >= st.heroAuras.Count)
        {
            return;
        }

        ActiveHeroAuraSetting setting = st.heroAuras[auraIdx];

        if(setting == null)
        {
            return;
        }

        // Recover gets this tracer, which carries the saved rounds and customData, along with the
        // template ID.
        setting.Recover(this, st.ID);
    }
}

[Serializable]
public class HeroPSAuraTracer : HeroAuraTracer
{


    public HeroPSAuraTracer()
    {

    }

    public HeroPSAuraTracer(int casterIdx, int targetIdx, int auraIdx) :
        base(casterIdx, targetIdx, auraIdx)
    {

    }

    public HeroPSAuraTracer(HeroPSAuraTracer tracer) : base(tracer)
    {

    }

    protected override void Apply()
    {

        // Uses the passive template and its m_heroAuras list, but the checks are the same as in
        // the active version.
        PassiveSkillTemplate pt = caster.PSTemplate;

        if (pt == null)
        {
            return;
        }

        if (auraIdx >= pt.m_heroAuras.Count)
        {
            return;
        }

        PassiveHeroAuraSetting setting = pt.m_heroAuras[auraIdx];

        if (setting == null)
        {
            return;
        }

        setting.Recover(this, pt.ID);
    }
}

[Serializable]
public class TeamASAuraTracer : TeamAuraTracer
{


    public TeamASAuraTracer()
    {

    }

    /// <summary>
    /// Team tracers take no target index, only the caster and the aura.
    /// </summary>
    public TeamASAuraTracer(int casterIdx, int auraIdx):
        base(casterIdx, auraIdx)
    {

    }

    public TeamASAuraTracer(TeamASAuraTracer tracer) :
        base(tracer)
    {

    }

    protected override void Apply()
    {

        SkillTemplate st = caster.ASTemplate;
        if (st == null)
        {
            return;
        }

        if (auraIdx >= st.teamAuras.Count)
        {
            return;
        }

        ActiveTeamAuraSetting setting = st.teamAuras[auraIdx];
        if(setting == null)
        {
            return;
        }
        setting.Recover(this, st.ID);
    }
}

[Serializable]
public class TeamPSAuraTracer : TeamAuraTracer
{


    public TeamPSAuraTracer()
    {

    }

    public TeamPSAuraTracer(int casterIdx, int auraIdx) :
        base(casterIdx, auraIdx)
    {

    }

    public TeamPSAuraTracer(TeamPSAuraTracer tracer) :
        base(tracer)
    {

    }

    protected override void Apply()
    {

        PassiveSkillTemplate pt = caster.PSTemplate;
        if (pt == null)
        {
            return;
        }

        if (auraIdx >= pt.m_teamAuras.Count)
        {
            return;
        }

        PassiveTeamAuraSetting setting = pt.m_teamAuras[auraIdx];
        if (setting == null)
        {
            return;
        }
        setting.Recover(this, pt.ID);
    }
}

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
    /// <summary>
    /// Only SaveRound and the copy constructor set these two counters.
    /// </summary>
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
        // Strings are immutable, so the copy and the source can safely share the same customData
        // reference.
        customData = tracer.customData;
    }

    public HeroParam Caster
    {
        // The hero is looked up on every read, so the result is whatever BattleData.Ins holds at
        // that position at that moment.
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

    protected abstract void Apply();
}
