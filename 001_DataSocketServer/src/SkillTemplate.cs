using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using NW;
#endif

[Serializable]
public class FaithSelector
{
#if UNITY_EDITOR
    [Node]
#endif
    public bool sameSelf;
#if UNITY_EDITOR
    [EnumPopup]
#endif
    public HeroFaith targetFaith = HeroFaith.NONE;

    public HeroFaith GetFaith(HeroFaith selfFaith)
    {
        if (sameSelf)
            return selfFaith;
        else
            return targetFaith;
    }
}

[Serializable]
public class AtkSetting
{
    //目标
    [LabelName("受击对象", 0)]
    public AtkTargetCount mobCount;
    [LabelName("目标信仰限制。", 0)]
    public FaithSelector targetFaith;
    //属性效果
    [LabelName("攻击前属性效果。", 1)]
    public BeforeAtkAttr beforeAtkAttr;
    //实际效果
    [LabelName("攻击行为与效果。", 2)]
    public SkillAtkBase skillAtk;
    //属性效果 
    [LabelName("攻击后属性效果。",3)]
    public AfterAtkAttr afterAtkAttr;

    public List<AtkToMob> Prepare(HeroParam owner)
    {
        if (skillAtk != null)
            return skillAtk.PrepareWrapper(this, owner);
        return null;
    }
}

[Serializable]
public class ActiveAuraSetting
{
#if UNITY_EDITOR
    [Node(Line = true)]
#endif

    public bool coverOther;
    public int groupId;
#if UNITY_EDITOR
    [Node]
#endif
    public int delayRound;
#if UNITY_EDITOR
    [Node(Line = true)]
#endif
    public int activeRound;

    protected string MakeGroupId(HeroParam owner)
    {
        if (coverOther)
            return groupId.ToString();
        else
            return string.Format("H{0}A{1}", owner.TeamPosId, groupId);
    }
    protected string MakeTagId(HeroParam owner, int templateId)
    {
        return string.Format("H{0}T{1}", owner.TeamPosId, templateId);
    }

    public virtual void Launch(HeroParam owner, int templateId, int auraId)
    {
    }

    public virtual bool WillCoverOther(HeroParam owner)
    {
        return false;
    }
}
[Serializable]
public class ActiveHeroAuraSetting : ActiveAuraSetting
{
#if UNITY_EDITOR
    [Node]
#endif
    public HeroTargetBase target;
#if UNITY_EDITOR
    [Node]
#endif
    public HeroAuraCreator aura;

    public override void Launch(HeroParam caster, int templateId, int auraId)
    {
        if (target == null)
            return;

        var targets = target.TargetList(caster);

        foreach (var t in targets)
        {
            var a = MakeAura(caster, t, templateId, delayRound, activeRound);
            if (a != null)
            {
                a.SetTracer(new HeroASAuraTracer(caster.TeamPosId,t.TeamPosId, auraId));
                t.AddActiveAura(a);
            }
        }
    }

    private HeroAura MakeAura(HeroParam caster, HeroParam target, int asId
        , int delayRound, int activeRound)
    {
        HeroAura aura = this.aura.Create(caster);
        if (aura != null)
        {
            string tagId = MakeTagId(caster, asId);
            string groupId = MakeGroupId(caster);
            aura.InitSetting(tagId, groupId, delayRound, activeRound);
            aura.InitIcon(this.aura.GetIconName(caster.Faith),
                          target.buffIconList, null);
        }
        return aura;
    }

    public void Recover(HeroASAuraTracer tracer, int templateId)
    {
        HeroAura aura = MakeAura(tracer.Caster, tracer.Target, templateId,
            tracer.delayRound, tracer.activeRound);
        if (aura != null)
        {
            aura.SetTracer(new HeroASAuraTracer(tracer));
            aura.RecoverTracerCustomData(tracer.customData);
            tracer.Target.AddActiveAura(aura);
        }
    }

    public override bool WillCoverOther(HeroParam owner)
    {
        if (target == null)
            return false;

        var targets = target.TargetList(owner);
        string group = MakeGroupId(owner);
        foreach (var hero in targets)
        {
            if (hero.HasActiveAura(group))
                return true;
        }
        return false;
    }
}
[Serializable]
public class ActiveTeamAuraSetting : ActiveAuraSetting
{
#if UNITY_EDITOR
    [Node]
#endif
    public TeamAuraCreator aura;

    public override void Launch(HeroParam caster, int templateId, int auraId)
    {
        var a = MakeAura(caster, templateId, delayRound, activeRound);
        if (a != null)
        {
            a.SetTracer(new TeamASAuraTracer(caster.TeamPosId, auraId));
            BattleData.Ins.AddActiveTeamAura(a);
        }
    }

    private TeamAura MakeAura(HeroParam caster, int asId,
        int delayRound, int activeRound)
    {
        var aura = this.aura.Create(caster) as TeamAura;
        if (aura != null)
        {
            string tagId = MakeTagId(caster, asId);
            string groupId = MakeGroupId(caster);
            aura.InitSetting(tagId, groupId, delayRound, activeRound);
            aura.InitIcon(this.aura.GetIconName(caster.Faith),
                          BattleUIManager.Ins.teamBuffIcons, this.aura.detail);
        }
        return aura;
    }

    public void Recover(TeamASAuraTracer tracer, int templateId)
    {
        TeamAura aura = MakeAura(tracer.Caster, templateId,
            tracer.delayRound, tracer.activeRound);
        if (aura != null)
        {
            aura.SetTracer(new TeamASAuraTracer(tracer));
            aura.RecoverTracerCustomData(tracer.customData);
            BattleData.Ins.AddActiveTeamAura(aura);
        }
        
    }

    public override bool WillCoverOther(HeroParam owner)
    {
        string group = MakeGroupId(owner);
        return BattleData.Ins.HasActiveAura(group);
    }
}

[Serializable]
public class SkillTemplate : TemplateObject
{
    [HideInInspector]
    public int typeMask;
 
    public SpriteDescriber m_desc;

    public int coolDownRound;
    [LabelName("释放条件",4)]
    [EditObjectList(Group = true, PageShow = true)]
    public List<SkillConditionBase> validConditions;
    [LabelName("具体行为", 5)]
    public AtkSetting atk;
    [LabelName("瞬时效果", 6)]
    [EditObjectList(Group = true, PageShow = true)]
    public List<InstantEffect> instantEffects;
    [LabelName("英雄光环", 8)]
    [EditObjectList(Group = true, PageShow = true)]
    public List<ActiveHeroAuraSetting> heroAuras;
    [LabelName("场上光环", 9)]
    [EditObjectList(Group = true, PageShow = true)]
    public List<ActiveTeamAuraSetting> teamAuras;
    public bool IsValid(HeroParam owner)
    {
        if (validConditions == null || validConditions.Count == 0)
            return true;
        foreach (var cond in validConditions)
        {
            if (cond == null)
                continue;
            if (!cond.IsFit(owner))
                return false;
        }
        return true;
    }

    public bool WillCoverOther(HeroParam owner)
    {
        foreach (var atr in heroAuras)
        {
            if (atr != null && atr.WillCoverOther(owner))
                return true;
        }
        foreach (var atr in teamAuras)
        {
            if (atr != null && atr.WillCoverOther(owner))
                return true;
        }

        return false;
    }

    public List<AtkToMob> PrepareLaunch(HeroParam owner)
    {
        return atk.Prepare(owner);
    }

    public void LaunchEffect(HeroParam owner)
    {
        foreach (var effect in instantEffects)
        {
            if (effect != null)
                effect.Execute(owner);
        }

        int auraId = 0;
        foreach (var atr in heroAuras)
        {
            if (atr != null)
            {
                atr.Launch(owner, ID, auraId);
                ++auraId;
            }
        }
        auraId = 0;
        foreach (var atr in teamAuras)
        {
            if (atr != null)
            {
                atr.Launch(owner, ID, auraId);
                ++auraId;
            }
        }

        ConditionHelper.CountUseSkill();
    }
}

public sealed class SkillTemplateStorage
    : StorageObject<SkillTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(SkillTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
};

[Serializable]
public class BindSkillTemplate : BindTemplateObject<SkillTemplate>
{
};
