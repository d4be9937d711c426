/*
 * Turns a monster AI event into queued reactions. The constructor subscribes OnTrigger to the
 * setting's trigger note, and the finalizer unsubscribes it. Each trigger whose conditions all
 * hold, or that has no conditions, adds one to fitCount. CanExe is true while any count remains,
 * and each DoActions launches the action and spends one count.
 */
using UnityEngine;

public class MobReactionExe : MobExeBase
{
    private int fitCount;
    private MobReaction setting;
    private MonsterUI owner;

    public MobReactionExe(MobReaction actSetting, MonsterUI mob)
    {
        fitCount = 0;

        setting = actSetting;
        owner = mob;

        EnumEventListener<MobAINote>.Ins.WriteNote(setting.trigger, OnTrigger);
    }

    ~MobReactionExe()
    {
        EnumEventListener<MobAINote>.Ins.EraseNote(setting.trigger, OnTrigger);

        setting = null;
        owner = null;
    }

    public int FitCount { get { return fitCount; } }

    public override bool CanExe(MonsterUI mob)
    {
        return fitCount > 0;
    }

    public override void PlayEffect(MonsterUI mob)
    {
        if (setting.action != null)
        {
            setting.action.PlayEffect(mob);
        }
    }

    protected override void DoActions(MonsterUI mob)
    {
        if (setting.action != null)
        {
            setting.action.Launch(mob);
            fitCount--;
        }
    }

    protected override string GetTalkMsg(MonsterUI mob)
    {
        return setting.talkMsg.Name;
    }

    private void OnTrigger(params object[] objs)
    {
        if (setting.conds == null || setting.conds.Count == 0)
        {
            fitCount++;
            return;
        }

        // A single failing condition drops the trigger without counting it. For example, two
        // fitting triggers give fitCount 2, which allows two runs.
        foreach (MobCondition cond in setting.conds)
        {
            if (!cond.IsFit(owner))
            {
                return;
            }
        }

        fitCount++;
    }
}
