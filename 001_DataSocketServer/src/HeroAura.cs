using UnityEngine;

/// <summary>
///patten of template method 
///A special effect persist a few round sometimes
///(how many rounds before the aura start)       (delay round)
///(how many rounds before the aura ends)        (active round)
/// if the aura is combined with end condition, ignore <see cref="ActiveRound"/> must to override it
/// </summary>
public abstract class HeroAura
{
    /// <summary>
    /// skill says it affect where and what
    /// ex : affect front 3 hero, atk+-10% add at battle begin, DMG -10%
    /// </summary>

    string tagId;           //group id depend on
    string groupdId;       //id for aura itself    
    int delayRound;        // effect didn't actually run within this rounds
    int activeRound;          //effect will end after this rounds
    protected HeroAuraSet auraSet;
    protected AuraLife curLife;

    protected BuffIconListBase iconList;
    protected AuraTracer auraTracer;

    string iconName;

    DesName detailDes;  //if null, no pop window appear when some slot buff apply, mean the skill has not buff

    /// <summary>
    /// Runs the effect; called once when the delay has run out, before the state becomes ACTIVE.
    /// </summary>
    protected abstract void Begin();
    /// <summary>
    /// Undoes what Begin did; called when rounds or uses run out, on Cancel, or when replaced while
    /// active.
    /// </summary>
    protected abstract void End();
    public abstract bool IsBuff();

    /// <summary>
    /// Lifecycle: HOLD (waiting out delayRound), then ACTIVE (between Begin and End), then DEAD.
    /// </summary>
    protected HeroAura()
    {

    }

    ~HeroAura()
    {
        auraSet = null;
        iconList = null;
        detailDes = null;
        auraTracer = null;

    }

    public string TagId { get { return tagId; } }
    public string GroupId { get { return groupdId; } }

    public HeroAuraSet AuraSet { set { auraSet = value; } }
    public bool IsActive
    {
        get { return curLife == AuraLife.ACTIVE; }
    }
    public virtual int ActiveRound
    {
        get { return activeRound; }
    }
    public virtual Color RoundColor
    {
        get { return Color.white; }
    }

    public string IconName
    {
        get { return iconName; }
    }
    public DesName Detail { get { return detailDes; } }

    /// <summary>
    /// Starts at once only when there is no delay; otherwise PastRound counts the delay down.
    /// </summary>
    public void Launch()
    {
        if (curLife == AuraLife.HOLD && delayRound == 0)
        {
            CallBegin();
        }
    }

    /// <summary>
    /// Cancel calls End only when the aura is active, otherwise it just marks it dead;
    /// HeroAuraSet.Add only cancels an old aura that is active.
    /// </summary>
    public void Cancel()
    {
        if (curLife == AuraLife.ACTIVE)
        {
            CallEnd();
        }
        else
        {
            curLife = AuraLife.DEAD;
        }
    }
    public void PastRound()
    {
        switch (curLife)
        {
            case AuraLife.HOLD:
                CheckToBegin();
                break;

            case AuraLife.ACTIVE:
                CheckToEnd();
                break;
        }
    }

    /// <summary>
    /// A delay of 0 never starts from here, because Launch already started it.
    /// </summary>
    protected void CheckToBegin()
    {
        if (delayRound == 0) return;

        // Example: delay 2 begins on the second PastRound after Add.
        delayRound--;
        if (delayRound == 0)
        {
            CallBegin();
        }
    }

    protected void CheckToEnd()
    {
        // An activeRound of 0 means no round limit; the aura stays until cancelled or replaced.
        if (activeRound == 0) return;

        activeRound--;

        if (iconList != null)
        {
            iconList.UpdateRound(this);
        }

        // Example: activeRound 3 ends on the third PastRound after Begin.
        if (activeRound == 0)
        {
            CallEnd();
            // Queued rather than removed, because HeroAuraSet.PastRound is still iterating the
            // dictionary.
            auraSet.WaitRemove(groupdId);
        }
    }

    void CallBegin()
    {
        // The icon is added before Begin, and the state is set only after Begin returns.
        if (iconList != null)
        {
            iconList.AddBuff(this);
        }

        Begin();
        curLife = AuraLife.ACTIVE;
    }

    protected void CallEnd()
    {
        if (iconList != null)
        {
            iconList.RemoveBuff(this);
        }

        End();
        curLife = AuraLife.DEAD;
    }

    public void InitSetting(string tagId,  string groupId, int delayRound, int activeRound)
    {
        this.tagId = tagId;
        this.groupdId = groupId;
        this.delayRound = delayRound;
        this.activeRound = activeRound;
        curLife = AuraLife.HOLD;
    }

    public void InitIcon(string iconName, BuffIconListBase iconList, DesName detailDes = null)
    {
        //iconId is not needed, task of iconlist
        this.iconName = iconName;
        this.iconList = iconList;
        this.detailDes = detailDes;
    }

    public void SetTracer(AuraTracer tracer) {
        auraTracer = tracer;
    }

    /// <summary>
    /// Writes the remaining delay and rounds into the tracer so a resumed battle continues from the
    /// same point; returns null if no tracer was set.
    /// </summary>
    public AuraTracer GetTracer() {
        if (auraTracer != null)
        {
            auraTracer.SaveRound(delayRound, activeRound);
            TracerCustomData();
        }

        return auraTracer; 
    }

    /// <summary>
    /// Subclasses restore extra state saved by TracerCustomData, for example a remaining use count.
    /// </summary>
    public virtual void RecoverTracerCustomData(string customData) {
        // for override
    }

    virtual protected void TracerCustomData() {
        //for override 
    }

    public virtual void SetHeroParam(HeroParam hero)
    {
        //for override
    }
}
