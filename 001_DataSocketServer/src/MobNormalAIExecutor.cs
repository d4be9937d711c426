using System.Collections.Generic;

/// <summary>
/// Runs a MonsterAITemplate: talents and preemptive acts and auras on appearance; reactions,
/// round auras and, when the countdown ends, the first fitting act by priority (else a normal
/// attack) and the fitting auras; AI modes entered and left on their notes.
/// </summary>
public class MobNormalAIExecutor : MobAIExecutor
{
    /// <summary>
    /// Hands an AI note to an action, so the handler can be erased again.
    /// </summary>
    class Hook
    {
        public MobAINote note;
        public System.Action act;

        public void On(params object[] objs)
        {
            act();
        }
    }

    MonsterAITemplate ai;
    List<MobTalentExe> talents = new List<MobTalentExe>();
    List<MobReactionExe> roundReactions = new List<MobReactionExe>();
    List<MobActExe> acts = new List<MobActExe>();
    List<MobAuraExe> auras = new List<MobAuraExe>();
    List<MobAuraExe> roundAuras = new List<MobAuraExe>();
    List<Hook> hooks = new List<Hook>();
    List<MobAIMode> enteredModes = new List<MobAIMode>();
    MobActExe normalAtk = new MobActExe(null);

    public MobNormalAIExecutor(MonsterUI mob, MonsterAITemplate ai) : base(mob)
    {
        this.ai = ai;
        if (ai == null)
        {
            return;
        }
        ai.Talents?.ForEach(t => talents.Add(new MobTalentExe(t, mob)));
        if (ai.Actions != null)
        {
            ai.SortAct();
        }
        ai.Actions?.ForEach(s => acts.Add(new MobActExe(s)));
        ai.Auras?.ForEach(s => auras.Add(new MobAuraExe(s)));
        ai.RoundAuras?.ForEach(s => roundAuras.Add(new MobAuraExe(s)));
        ai.Reactions?.ForEach(AddReaction);
        Listen();
    }

    void AddReaction(MobReaction setting)
    {
        MobReactionExe exe = new MobReactionExe(setting, mob);
        if (setting.timing == MobReactionTiming.EACH_ROUND)
        {
            roundReactions.Add(exe);
            return;
        }
        // Written after the reaction's own handler, so its count already holds this note.
        AddHook(setting.trigger, () =>
        {
            if (mob.Alive && exe.CanExe(mob))
            {
                mob.DoInstanceAct(exe);
            }
        });
    }

    void AddHook(MobAINote note, System.Action act)
    {
        Hook hook = new Hook();
        hook.note = note;
        hook.act = act;
        hooks.Add(hook);
    }

    /// <summary>
    /// A mode is entered on its enter note when its enter conditions hold and left on its leave
    /// note when its leave conditions hold.
    /// </summary>
    void Listen()
    {
        foreach (MobAIMode mode in ai.Modes ?? new List<MobAIMode>())
        {
            MobAIMode m = mode;
            AddHook(m.tickEnter, () =>
            {
                if (mob.Alive && !enteredModes.Contains(m) && m.IsEnter(mob))
                {
                    enteredModes.Add(m);
                    m.DoEnter(mob);
                }
            });
            AddHook(m.tickLeave, () =>
            {
                if (enteredModes.Contains(m) && m.IsLeave(mob))
                {
                    enteredModes.Remove(m);
                    m.DoLeave(mob);
                }
            });
        }
        hooks.ForEach(h => EnumEventListener<MobAINote>.Ins.WriteNote(h.note, h.On));
    }

    void Fit(MobExeBase exe, Queue<MobExeBase> queue)
    {
        if (exe.CanExe(mob))
        {
            queue.Enqueue(exe);
        }
    }

    protected override void FetchPreList()
    {
        if (ai == null)
        {
            return;
        }
        talents.ForEach(preExeQueue.Enqueue);
        ai.PreemptiveActions?.ForEach(s => Fit(new MobActExe(s), preExeQueue));
        ai.PreemptiveAuras?.ForEach(s => Fit(new MobAuraExe(s), preExeQueue));
    }

    public override void FetchRoundActionList()
    {
        // One launch per fitted trigger.
        foreach (MobReactionExe exe in roundReactions)
        {
            for (int i = 0; i < exe.FitCount; ++i)
            {
                exeQueue.Enqueue(exe);
            }
        }
        roundAuras.ForEach(exe => Fit(exe, exeQueue));
    }

    public override void FetchExeList()
    {
        MobActExe act = acts.Find(exe => exe.CanExe(mob));
        exeQueue.Enqueue(act ?? normalAtk);
        auras.ForEach(exe => Fit(exe, exeQueue));
    }

    /// <summary>
    /// Puts the talents on again (at once: the monster may still be hidden) and listens for the
    /// modes again.
    /// </summary>
    public override void Reborn()
    {
        talents.ForEach(t => t.Execute(mob));
        hooks.ForEach(h => EnumEventListener<MobAINote>.Ins.EraseNote(h.note, h.On));
        hooks.ForEach(h => EnumEventListener<MobAINote>.Ins.WriteNote(h.note, h.On));
    }

    /// <summary>
    /// Takes the talents' auras off, leaves the entered modes and stops listening.
    /// </summary>
    public override void Die()
    {
        talents.ForEach(t => t.RemoveTalent(mob));
        enteredModes.ForEach(m => m.DoLeave(mob));
        enteredModes.Clear();
        hooks.ForEach(h => EnumEventListener<MobAINote>.Ins.EraseNote(h.note, h.On));
        exeQueue.Clear();
    }
}
