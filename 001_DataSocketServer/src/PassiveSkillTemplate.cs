using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using NW;
#endif

[Serializable]
public class TriggerSetting
{
#if UNITY_EDITOR
    [Node]
#endif
    public PSNote beginTiming;
#if UNITY_EDITOR
    [Node]
#endif
    public bool oncePerRound;
#if UNITY_EDITOR
    [Node(Line = true)]
#endif
    public int delayRound;
#if UNITY_EDITOR
    [Node(Line = true)]
#endif
    public bool displayAura;
    public bool checkEnd;
#if UNITY_EDITOR
    [Node(Line = true)]
#endif
    public PSNote checkEndTiming;
#if UNITY_EDITOR
    [Node(Line = true, Max = 999)]
#endif
    public List<SkillConditionBase> conds;
}

[Serializable]
public class LaunchSetting
{
    public int triggerId;
    public PSNote m_timing;
    public int m_chances = 100;
    public bool m_displayTwinkle = true;
    public bool m_animShow = false;

    protected int settingId;
    public int SettingId
    {
        set { settingId = value; }
    }

    public void TryLaunch(int psId, PSNote timing, HeroParam owner ,
        ref bool displayTwinkle, ref bool animShow)
    {
        int chances = UnityEngine.Random.Range(1, 100);
        if (chances > m_chances)
            return;
        Launch(owner, psId);
        displayTwinkle = displayTwinkle | m_displayTwinkle;
        animShow = animShow | m_animShow;
    }

    public bool TryLaunch(HeroParam owner, int psId)
    {
        if (UnityEngine.Random.Range(1, 100) > m_chances)
        {
            return false;
        }
        Launch(owner, psId);
        return true;
    }

    public virtual void Cancel(HeroParam owner, int psId)
    {
    }
    protected virtual void Launch(HeroParam owner, int psId)
    {
    }
}

[Serializable]
public class InstantEffectSetting : LaunchSetting
{
#if UNITY_EDITOR
    [Node(Line = true)]
#endif
    public InstantEffect m_effects;

    protected override void Launch(HeroParam owner, int psId)
    {
        m_effects.Execute(owner);
    }
}

[Serializable]
public class AuraSetting : LaunchSetting
{
    public bool m_coverOther;
#if UNITY_EDITOR
    [Node]
#endif
    public AuraCoverType m_coverType;
#if UNITY_EDITOR
    [Node]
#endif
    public int m_groupId;
#if UNITY_EDITOR
    [Node]
#endif
    public int m_delayRound;
#if UNITY_EDITOR
    [Node(Line = true)]
#endif
    public int m_activeRound;

    protected string MakeGroupId(HeroParam owner)
    {
        switch (m_coverType)
        {
            case AuraCoverType.ON_GLOBAL:
                return m_groupId.ToString();
            case AuraCoverType.ON_CASTER:
                return string.Format("H{0}A{1}", owner.TeamPosId, m_groupId);
            case AuraCoverType.NERVER_COVER:
                return string.Format("H{0}A{1}R{2}", owner.TeamPosId, m_groupId, owner.TempPSAuraIdx);
        }
        return string.Format("H{0}A{1}", owner.TeamPosId, m_groupId);
    }
    protected string MakeTagId(HeroParam owner, int templateId)
    {
        return string.Format("H{0}T{1}", owner.TeamPosId, templateId);
    }
}


[Serializable]
public class PassiveHeroAuraSetting : AuraSetting
{
#if UNITY_EDITOR
    [Node]
#endif
    public HeroTargetBase m_target;
#if UNITY_EDITOR
    [Node]
#endif
    public HeroAuraCreator m_aura;
    public bool showIcon = false;

    protected override void Launch(HeroParam caster, int psId)
    {
        if (m_target == null)
            return;

        var targets = m_target.TargetList(caster);

        foreach (var target in targets)
        {
            var aura = MakeAura(caster, target, psId, m_delayRound, m_activeRound);
            if (aura != null)
            {
                aura.SetTracer(new HeroPSAuraTracer(caster.TeamPosId, target.TeamPosId, settingId));
                target.AddPassiveAura(aura);
            }
        }
    }

    private HeroAura MakeAura(HeroParam caster, HeroParam target, int psId,
        int delayRound, int activeRound)
    {
        HeroAura aura = m_aura.Create(caster);
        if (aura != null)
        {
            string tagId = MakeTagId(caster, psId);
            string groupId = MakeGroupId(caster);
            aura.InitSetting(tagId, groupId, delayRound, activeRound);
            if (showIcon)
            {
                aura.InitIcon(m_aura.GetIconName(caster.Faith),
                              target.buffIconList, null);
            }
        }
        return aura;
    }

    public void Recover(HeroPSAuraTracer tracer, int psId)
    {
        HeroAura aura = MakeAura(tracer.Caster, tracer.Target, psId,
            tracer.delayRound, tracer.activeRound);
        if (aura != null)
        {
            aura.SetTracer(new HeroPSAuraTracer(tracer));
            aura.RecoverTracerCustomData(tracer.customData);
            tracer.Target.AddPassiveAura(aura);
        }
    }

    public override void Cancel(HeroParam owner, int psId)
    {
        if (m_target == null)
            return;

        var targets = m_target.TargetList(owner);
        string groupId = MakeGroupId(owner);
        string tagId = MakeTagId(owner, psId);
        
        foreach (var target in targets)
        {
            target.CancelPassiveAura(groupId, tagId);
        }
    }
}

[Serializable]
public class PassiveTeamAuraSetting : AuraSetting
{
#if UNITY_EDITOR
    [Node]
#endif
    public TeamAuraCreator m_aura;

    public bool showIcon = false;

    protected override void Launch(HeroParam caster, int psId)
    {
        TeamAura aura = MakeAura(caster, psId, m_delayRound, m_activeRound);
        if (aura != null)
        {
            aura.SetTracer(new TeamPSAuraTracer(caster.TeamPosId, settingId));
            BattleData.Ins.AddPassiveTeamAura(aura);
        }
    }

    private TeamAura MakeAura(HeroParam caster, int psId, int delayRound, int activeRound)
    {
        var aura = m_aura.Create(caster) as TeamAura;
        if (aura != null)
        {
            string tagId = MakeTagId(caster, psId);
            string groupId = MakeGroupId(caster);
            aura.InitSetting(tagId, groupId, delayRound, activeRound);
            if (showIcon)
            {
                aura.InitIcon(m_aura.GetIconName(caster.Faith),
                              BattleUIManager.Ins.teamBuffIcons, m_aura.detail);
            }
        }
        return aura;
    }

    public void Recover(TeamPSAuraTracer tracer, int psId)
    {
        TeamAura aura = MakeAura(tracer.Caster, psId,
            tracer.delayRound, tracer.activeRound);
        if (aura != null)
        {
            aura.SetTracer(new TeamPSAuraTracer(tracer));
            aura.RecoverTracerCustomData(tracer.customData);
            BattleData.Ins.AddPassiveTeamAura(aura);
        }
    }

    public override void Cancel(HeroParam owner, int psId)
    {
        string groupId = MakeGroupId(owner);
        string tagId = MakeTagId(owner, psId);
        BattleData.Ins.CancelPassiveTeamAura(groupId, tagId);
    }
}


[Serializable]
public class PassiveSkillTemplate : TemplateObject
{
    [HideInInspector]
    public int m_typeMask;

    public SpriteDescriber m_desc;

    //触发条件
    public PSNote m_conditionTiming;
    public bool m_oncePerRound;
    public int m_waitRound;

    public bool m_displayAura;
    public bool m_checkEnd;
    public PSNote m_checkEndTiming;
    [EditObjectList(Group = true, PageShow = true)]
    public List<SkillConditionBase> m_andConds;
    [EditObjectList(Group = true, PageShow = true)]
    public List<SkillConditionBase> m_orConds;


    ///消息类

    [HideInInspector][EditObjectList(Group = true, PageShow = true)]
    public List<TriggerSetting> triggers;

    ///触发类
    [HideInInspector]
    public List<InstantEffectSetting> m_instantEffects;
    [HideInInspector]
    public List<PassiveHeroAuraSetting> m_heroAuras;
    [HideInInspector]
    public List<PassiveTeamAuraSetting> m_teamAuras;
}

public sealed class PassiveSkillTemplateStorage
    : StorageObject<PassiveSkillTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(PassiveSkillTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
};

[Serializable]
public class BindPassiveSkillTemplate
    : BindTemplateObject<PassiveSkillTemplate>
{
};
