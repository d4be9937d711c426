/*
 * Gates an active skill by a qi cost held in cdRound, reporting through onActiveEffect whether
 * current qi covers it, while the skill template performs the actual effect. The constructor links
 * itself to the owner, runs Init and subscribes CheckActive to two notes that the finalizer
 * unsubscribes. A launch goes CanLaunch, then PrepareLaunch, then LaunchEffect, which resets the
 * cost.
 */
using System.Collections.Generic;

public class ASExecutor
{
    public BoolCallback onActiveEffect;

    private SkillTemplate template;
    private HeroParam owner;

    private int cdRound;

    /// <summary>
    /// 主動技能實際效果由 strategy 進行發動
    /// 此 class 只控制是否能夠發動
    /// </summary>
    public ASExecutor(HeroParam owner, BoolCallback onActiveEffect)
    {
        this.template = owner.ASTemplate;
        owner.asExe = this;
        this.owner = owner;
        this.onActiveEffect = onActiveEffect;

        Init();

        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.CAST_SKILL, CheckActive);
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.RECOVER_CHECK_SKILL_ACTIVE, CheckActive);
    }

    ~ASExecutor()
    {
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.CAST_SKILL, CheckActive);
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.RECOVER_CHECK_SKILL_ACTIVE, CheckActive);

        onActiveEffect = null;
        template = null;
        owner = null;
    }

    public SkillTemplate Template
    {
        get { return this.template; }
    }

    public void Init()
    {
        // Starts from the template cost; during battle recovery the saved value for this team slot
        // overwrites it through the ref argument.
        cdRound = template.coolDownRound;

        if (BattleRecover.Ins.DoRecover)
        {
            BattleRecover.Ins.SetCDRound(owner.TeamPosId, ref cdRound);
        }

        CheckActive();
    }

    public int CDRound
    {
        get { return this.cdRound; }
        set
        {
            this.cdRound = value;
            CheckActive();
        }
    }

    private void CheckActive(params object[] objs)
    {
        if (onActiveEffect != null)
        {
            onActiveEffect(IsQiEnough());
        }
    }

    private bool IsQiEnough()
    {
        // Example: a cdRound of 3 with 5 qi reports true, and with 2 qi reports false.
        return cdRound <= BattleData.Ins.Cur(BStat.QI);
    }

    public bool CanLaunch()
    {
        return IsQiEnough() && template.IsValid(owner) && !BattleData.Ins.IsSilence;
    }

    /// <summary>
    /// 取得發動前的角色狀態
    /// </summary>
    public List<AtkToMob> PrepareLaunch()
    {
        // Spends qi equal to the current cost; the cost itself is only reset afterwards, by the
        // Init inside LaunchEffect.
        BattleData.Ins.UseQi(cdRound);

        return template.PrepareLaunch(owner);
    }

    /// <summary>
    /// 發動集氣球
    /// </summary>
    public void LaunchEffect()
    {
        this.template.LaunchEffect(owner);
        // Broadcasting CAST_SKILL makes every subscribed executor, this one included, recheck its
        // cost against the reduced qi.
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.CAST_SKILL);
        Init();
    }

    public void ReduceSkillCD(int round = 1)
    {
        if (cdRound > 0)
        {
            // Clamped at zero, so a cdRound of 2 reduced by 5 gives 0; when cdRound is already
            // zero the callback is skipped.
            cdRound = UnityEngine.Mathf.Max(cdRound - round, 0);
            CheckActive();
        }
    }
}
