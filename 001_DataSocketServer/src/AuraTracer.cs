using System;

/// <summary>
/// Reapplies a saved single-target aura from the caster's active skill. A missing skill, index or
/// setting makes Apply do nothing.
/// </summary>
[Serializable]
public class HeroASAuraTracer : HeroAuraTracer
{
   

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

        // auraIdx is a saved position in heroAuras. If the list is now shorter, the record is
        // dropped without error.
        if(auraIdx >= st.heroAuras.Count)
        {
            return;
        }

        ActiveHeroAuraSetting setting = st.heroAuras[auraIdx];

        if(setting == null)
        {
            return;
        }

        // Hands over this record and the skill ID so the setting can restore the aura.
        setting.Recover(this, st.ID);
    }
}

/// <summary>
/// Same as the active version, but reads the passive skill's m_heroAuras.
/// </summary>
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

/// <summary>
/// Team-wide aura from the active skill. It stores no target index, only the caster and aura index.
/// </summary>
[Serializable]
public class TeamASAuraTracer : TeamAuraTracer
{


    public TeamASAuraTracer()
    {

    }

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
