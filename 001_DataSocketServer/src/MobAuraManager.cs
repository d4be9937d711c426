/*
 * Monster auras are timed effects with three hooks: Begin when added, Execute when the owner asks
 * for a type, and End when the aura is replaced, cancelled, reset or expired. MobAuraManager keeps
 * at most one aura per MobAuraType and mirrors that set into an icon list. It also listens for the
 * round-advance and dump-game events, counting auras down on the first and saving their tracers on
 * the second. IconList must be assigned before Init, AddAura, CancelAuraType or a round advance,
 * because each of them uses it.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class MobAuraBase
{
    protected MobAuraType auraType;
    protected int activeRound;
    protected MobAuraTracer tracer;
    protected string iconName;

    private bool expired;

    public MobAuraBase(MobAuraType auraType, int activeRound, string iconName)
    {
        this.auraType = auraType;
        this.activeRound = activeRound;
        this.iconName = iconName;
        this.expired = false;
    }

    ~MobAuraBase()
    {
        tracer = null;
    }

    public MobAuraType AuraType { get { return auraType;} }
    public int Round { get { return activeRound; } }
    public bool IsEnd { get { return expired; } }

    /// <summary>
    /// A round count of 0 marks a permanent aura that is never decremented. Otherwise the count
    /// drops by one per round, and going from 1 to 0 sets expired and calls End once.
    /// </summary>
    public void PastRound()
    {
        if (activeRound == 0)
        {
            return;
        }

        --activeRound;

        if (activeRound == 0)
        {
            expired = true;
            End();
        }
    }

    public virtual void Begin()
    {
        // Only Trigger Once
    }

    public virtual void Execute()
    {
        // Execute Every Round End
    }

    public virtual void End()
    {
        // Only Trigger Once
    }

    /// <summary>
    /// MakeTracer must have run first. The tracer then stores the current round count before it is
    /// returned.
    /// </summary>
    public virtual MobAuraTracer DumpTracer()
    {
        tracer.SaveRound(this);
        return tracer;
    }

    public abstract void MakeTracer(MonsterUI mob);

    public string IconName
    {
        get {
            // An empty icon name falls back to the default icon for the aura type.
            if (iconName.Length == 0)
            {
                return UICommon.GetMobBuffIconName(auraType);
            }
            return iconName;
        }
    }
}

public class MobAuraManager
{
    private Dictionary<MobAuraType, MobAuraBase> dict;
    private MobBuffIconList iconList;

    public MobAuraManager()
    {
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.AURA_NEXT_ROUND, PastRound);
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.DUMP_GAME, DumpAura);

        dict = new Dictionary<MobAuraType, MobAuraBase>();
    }

    ~MobAuraManager()
    {
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.AURA_NEXT_ROUND, PastRound);
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.DUMP_GAME, DumpAura);

        dict.Clear();
        dict = null;
    }

    public MobBuffIconList IconList
    {
        set { iconList = value; }
    }

    /// <summary>
    /// Ends every aura before clearing, so their effects on monsters or battle data are undone.
    /// </summary>
    public void Init()
    {
        foreach (MobAuraBase aura in dict.Values)
        {
            aura.End();
        }
        dict.Clear();
        iconList.Clear();
    }

    public bool HasAura(MobAuraType type)
    {
        return dict.ContainsKey(type);
    }

    public bool NoAura(MobAuraType type)
    {
        return ! HasAura(type);
    }

    public MobAuraBase GetAura(MobAuraType type)
    {
        if (dict.ContainsKey(type))
        {
            return dict[type];
        }
        else
        {
            return null;
        }
    }

    public void AddAura(MobAuraBase newAura)
    {
        // Ends the old aura first so its effect is removed before the new aura's Begin runs.
        if (HasAura(newAura.AuraType))
        {
            dict[newAura.AuraType].End();
            dict[newAura.AuraType] = null;
            dict[newAura.AuraType] = newAura;
        }
        else
        {
            dict.Add(newAura.AuraType, newAura); // 加入全新的aura
        }

        dict[newAura.AuraType].Begin();
        
        iconList.AddBuff(newAura);
    }

    public void CancelAuraType(MobAuraType type)
    {
        if (dict.ContainsKey(type))
        {
            dict[type].End();
            dict.Remove(type);
            iconList.RemoveBuff(type);
        }
    }

    /// <summary>
    /// Runs only the named type; the manager itself never calls Execute when a round changes.
    /// </summary>
    public void ExecuteInType(MobAuraType type)
    {
        if (dict.ContainsKey(type))
        {
            dict[type].Execute();
        }
    }

    /// <summary>
    /// Expired auras have already run End inside their own PastRound. Their keys are collected and
    /// removed after the loop, because removing from a Dictionary while enumerating it throws.
    /// </summary>
    void PastRound(params object[] obj)
    {
        List<MobAuraType> endKeys = new List<MobAuraType>();
        foreach (MobAuraBase aura in dict.Values)
        {
            aura.PastRound();
            if (aura.IsEnd)
            {
                endKeys.Add(aura.AuraType);
                iconList.RemoveBuff(aura.AuraType);
            }
            else
            {
                iconList.UpdateRound(aura);
            }
        }

        endKeys.ForEach(RemoveAura);
        endKeys.Clear();
        endKeys = null;
    }

    void RemoveAura(MobAuraType type)
    {
        dict.Remove(type);
    }

    void DumpAura(params object[] objs)
    {
        foreach (MobAuraBase aura in dict.Values)
        {
            BattleRecover.Ins.SaveMobAuraTracer(aura.DumpTracer());
        }
    }
}
