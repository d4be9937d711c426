using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MobAIMode
{
    public MobAINote tickEnter;
    public List<MobCondition> enterConds;
    public MobAINote tickLeave;
    public List<MobCondition> leaveConds;
    public List<MobAIThing> doThings;
    public bool IsEnter(MonsterUI mob)
    {
        return CheckConds(enterConds, mob);
    }
    public bool IsLeave(MonsterUI mob)
    {
        return CheckConds(leaveConds, mob);
    }
    bool CheckConds(List<MobCondition> conds, MonsterUI mob)
    {
        if (conds == null || conds.Count == 0)
            return true;
        foreach (var cond in conds)
        {
            if (!cond.IsFit(mob))
                return false;
        }
        return true;
    }
    public void DoEnter(MonsterUI mob)
    {
        foreach (var thing in doThings)
        {
            thing.Enter(mob);
        }
    }
    public void DoLeave(MonsterUI mob)
    {
        foreach (var thing in doThings)
        {
            thing.Leave(mob);
        }
    }
}

[Serializable]
public class MobActSetting
{
#if UNITY_EDITOR    
    [LayoutStart("Act Setting", ChangeCheck = true)]
#endif
    public DesName talkMsg;
    public int priority;
#if UNITY_EDITOR
    [Node(Max = 99)]
#endif
    public int executionCount;
#if UNITY_EDITOR
    [Node]
#endif
    public List<MobCondition> conds;
#if UNITY_EDITOR
    [Node(Line = true)]
#endif
    public MobActionUsage actionUsage;
#if UNITY_EDITOR
    [Node(Max = 99)]
#endif
    public List<MobAction> acts;
}
[Serializable]
public class MobAuraSetting
{
    public DesName talkMsg;
#if UNITY_EDITOR
    [Node]
#endif
    public int executionCount;
#if UNITY_EDITOR
    [Node]
#endif
    public List<MobCondition> conds;
#if UNITY_EDITOR
    [Node(Line = true)]
#endif
    public int round;
#if UNITY_EDITOR
    [Node]
#endif
    public MobTarget target;
#if UNITY_EDITOR
    [Node]
#endif
    public MobAuraCreator aura;
    public bool IsFit(MonsterUI mob)
    {
        if (target == null || aura == null)
            return false;
        if (conds == null)
            return true;
        foreach (var cond in conds)
        {
            if (!cond.IsFit(mob))
                return false;
        }
        return true;
    }

    public void Launch(MonsterUI mob)
    {
        if (target == null || aura == null)
            return;

        var targets = target.TargetList(mob);

        foreach (var single in targets)
        {
            var oneAura = aura.Create(round, single);
            single.AddAura(oneAura);
        }
    }
}

[Serializable]
public class MonsterAITemplate : TemplateObject
{
    public SpriteDescriber Desc;

    [HideInInspector]
    public List<MobTalent> Talents;
    [HideInInspector]
    public List<MobReaction> Reactions;
    [HideInInspector]
    public List<MobAIMode> Modes;

    [HideInInspector]
    public List<MobActSetting> PreemptiveActions;

    [HideInInspector]
    public List<MobAuraSetting> PreemptiveAuras;

    [HideInInspector]
    public List<MobActSetting> Actions;
    [HideInInspector]
    public List<MobAuraSetting> Auras;
    
    [HideInInspector]
    public List<MobAuraSetting> RoundAuras;
    
    public void SortAct()
    {
        Actions.Sort(new MobActSettingCompare());
    }
}


public sealed class MonsterAITemplateStorage
    : StorageObject<MonsterAITemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(MonsterAITemplate);
    }

    public System.Collections.IEnumerator Init()
    {
        yield return LoadSetting();
    }
}

[Serializable]
public class BindMonsterAITemplate
    : BindTemplateObject<MonsterAITemplate>
{
}
