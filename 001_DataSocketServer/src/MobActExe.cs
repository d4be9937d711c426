using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs an act setting of a monster's AI: its acts all at once (ALL_IN), one after another round by
/// round (ORDERED) or one at random (RANDOM), at most executionCount times (0: no limit).
/// With no setting it is the monster's normal attack.
/// </summary>
public class MobActExe : MobExeBase
{
    MobActSetting setting;
    int exeCount;
    int nextAct;
    List<MobAction> picked = new List<MobAction>();

    public MobActExe(MobActSetting setting)
    {
        this.setting = setting;
    }

    public override bool CanExe(MonsterUI mob)
    {
        if (setting == null)
        {
            return mob.Alive;
        }
        if (setting.executionCount > 0 && exeCount >= setting.executionCount)
        {
            return false;
        }
        if (setting.conds != null)
        {
            foreach (MobCondition cond in setting.conds)
            {
                if (!cond.IsFit(mob))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Picks the acts of this time; DoActions launches the same ones.
    /// </summary>
    public override void PlayEffect(MonsterUI mob)
    {
        picked.Clear();
        if (setting == null)
        {
            mob.PlayEffect(mob.Template.AtkEffectId);
            return;
        }
        List<MobAction> acts = setting.acts;
        if (acts == null || acts.Count == 0)
        {
            return;
        }
        switch (setting.actionUsage)
        {
            case MobActionUsage.ALL_IN:
                picked.AddRange(acts);
                break;
            case MobActionUsage.ORDERED:
                picked.Add(acts[nextAct % acts.Count]);
                ++nextAct;
                break;
            case MobActionUsage.RANDOM:
                picked.Add(acts[Random.Range(0, acts.Count)]);
                break;
        }
        picked.ForEach(act => act.PlayEffect(mob));
    }

    protected override void DoActions(MonsterUI mob)
    {
        if (setting == null)
        {
            mob.SendDmg();
            return;
        }
        ++exeCount;
        picked.ForEach(act => act.Launch(mob));
    }

    protected override string GetTalkMsg(MonsterUI mob)
    {
        return setting == null || setting.talkMsg == null ? string.Empty : setting.talkMsg.Name;
    }
}
