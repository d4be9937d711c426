/*
 * Runs a passive skill. On the template's condition timing, CheckBegin evaluates the AND and OR
 * condition lists into m_isFit, and on each timing that has effects or auras, TestAndLaunch fires
 * the grouped LaunchObj while m_isFit holds. An optional CheckEnd re-evaluates the conditions and
 * cancels every effect once they fail, and PastRound periodically releases the once-per-round
 * lock.
 */
using System.Collections.Generic;

public class PSExecutor
{
    /// <summary>
    /// 集氣球回呼
    /// </summary>
    public NormallCallback onLaunchEffect;
    public BoolCallback onAuraEffect;

    private PassiveSkillTemplate m_template;
    private HeroParam m_owner;
    /// <summary>
    /// Latched result of the last condition check; TestAndLaunch does nothing while it is false.
    /// </summary>
    private bool m_isFit;
    private int m_waitRound;

    private Dictionary<PSNote, LaunchObj> m_funs;

    /// <summary>
    /// 被動(PS)技能由 strategy 發動效果
    /// </summary>
    public PSExecutor(HeroParam owner, NormallCallback onLaunchEffect, BoolCallback onAuraEffect)
    {
        this.onLaunchEffect = onLaunchEffect;
        this.onAuraEffect = onAuraEffect;

        this.m_template = owner.PSTemplate;
        this.m_waitRound = m_template.m_waitRound;
        this.m_owner = owner;

        this.m_funs = new Dictionary<PSNote, LaunchObj>();

        EnumEventListener<PSNote>.Ins.WriteNote(m_template.m_conditionTiming, CheckBegin);
        if (m_template.m_checkEnd)
        {
            EnumEventListener<PSNote>.Ins.WriteNote(m_template.m_checkEndTiming, CheckEnd);
        }

        //--- add fun
        m_template.m_andConds.ForEach(OpenPlugin);
        m_template.m_orConds.ForEach(OpenPlugin);
        m_template.m_instantEffects.ForEach(AddFun);
        AddHeroAuraFun();
        AddTeamAuraFun();

        // Subscribes once per distinct timing, so m_funs must be complete before this loop runs.
        foreach (PSNote note in m_funs.Keys)
        {
            EnumEventListener<PSNote>.Ins.WriteNote(note, TestAndLaunch);
        }
    }

    ~PSExecutor()
    {
        onLaunchEffect = null;
        onAuraEffect = null;

        EnumEventListener<PSNote>.Ins.EraseNote(m_template.m_conditionTiming, CheckBegin);
        if (m_template.m_checkEnd)
        {
            EnumEventListener<PSNote>.Ins.EraseNote(m_template.m_checkEndTiming, CheckEnd);
        }

        foreach (PSNote note in m_funs.Keys)
        {
            m_funs[note] = null;
            EnumEventListener<PSNote>.Ins.EraseNote(note, TestAndLaunch);
        }
        m_funs.Clear();
        m_funs = null;

        m_template = null;
        m_owner = null;
    }

    public PassiveSkillTemplate Template
    {
        get { return this.m_template; }
    }

    private void OpenPlugin(SkillConditionBase condition)
    {
        condition.OpenPlugin(m_owner);
    }

    private void CheckBegin(params object[] objs)
    {
        // With m_oncePerRound, a true result is kept until PastRound clears it, so later checks in
        // the same round cannot switch it off.
        if (m_template.m_oncePerRound && m_isFit)
        {
            return;
        }

        m_isFit = AndCondition() && OrCondition();

        // The aura callback here depends on m_displayAura, while CheckEnd and PastRound call it
        // without that check.
        if (m_template.m_displayAura)
        {
            onAuraEffect(m_isFit);
        }
    }

    private void CheckEnd(params object[] objs)
    {
        // Only a skill that currently fits is re-evaluated; losing the fit cancels the effects of
        // every timing before the aura is turned off.
        if (!m_isFit)
        {
            return;
        }

        m_isFit = AndCondition() && OrCondition();

        if (!m_isFit)
        {
            Cancel();
            onAuraEffect(false);
        }
    }

    private bool AndCondition()
    {
        if (m_template.m_andConds.Count == 0)
        {
            return true;
        }

        // The &= evaluates every non-null condition even after one fails; nulls are skipped, so a
        // list holding only nulls passes.
        bool isOK = true;
        foreach (SkillConditionBase cond in m_template.m_andConds)
        {
            if (cond == null)
            {
                continue;
            }
            isOK &= cond.IsFit(m_owner);
        }

        return isOK;
    }

    private bool OrCondition()
    {
        if (m_template.m_orConds.Count == 0)
        {
            return true;
        }

        // Short-circuits on the first fitting condition; unlike AndCondition, a non-empty list
        // whose entries are all null returns false.
        foreach (SkillConditionBase cond in m_template.m_orConds)
        {
            if (cond == null)
            {
                continue;
            }
            if (cond.IsFit(m_owner))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// hero 光環資料來源
    /// </summary>
    private void AddHeroAuraFun()
    {
        // Numbers the hero auras 0, 1, 2 in list order; team auras restart at 0, so SettingId is
        // unique only within one list.
        int settingId = 0;
        foreach (PassiveHeroAuraSetting aura in m_template.m_heroAuras)
        {
            aura.SettingId = settingId;
            AddFun(aura);
            settingId++;
        }
    }

    /// <summary>
    /// team 光環資料來源
    /// </summary>
    private void AddTeamAuraFun()
    {
        int settingId = 0;
        foreach (PassiveTeamAuraSetting aura in m_template.m_teamAuras)
        {
            aura.SettingId = settingId;
            AddFun(aura);
            settingId++;
        }
    }

    private void AddFun(LaunchSetting setting)
    {
        if (m_funs.ContainsKey(setting.m_timing))
        {
            // Multicast: Launch invokes every chained TryLaunch in the order they were added, and
            // all of them share the same ref flags.
            m_funs[setting.m_timing].OnLaunch += setting.TryLaunch;
            m_funs[setting.m_timing].OnCancel += setting.Cancel;
            return;
        }

        m_funs.Add(setting.m_timing, new LaunchObj(setting.TryLaunch, setting.Cancel));
    }

    private void TestAndLaunch(params object[] objs)
    {
        if (m_isFit)
        {
            // The note that fired arrives as the first argument, so one handler serves every
            // subscribed timing.
            PSNote note = (PSNote)(int)objs[0];
            if (m_funs.ContainsKey(note))
            {
                bool needAni = false;
                bool animShow = false;
                m_funs[note].Launch(m_template.m_oncePerRound, m_template.ID, note, m_owner, ref needAni, ref animShow);
                if (needAni)
                {
                    this.onLaunchEffect();
                }
                if (animShow)
                {
                    PassiveSkillShow.Ins.Play(m_owner);
                }
            }
        }
    }

    private void Cancel()
    {
        foreach (LaunchObj funObj in m_funs.Values)
        {
            funObj.Cancel(m_template.ID, m_owner);
        }
    }

    public void PastRound()
    {
        if (m_template.m_oncePerRound)
        {
            // With m_waitRound 2, calls step it from 2 to 1 and from 1 to 0; the third call clears
            // m_isFit, reloads 2 and re-enables every LaunchObj.
            if (m_waitRound == 0)
            {
                m_isFit = false;
                m_waitRound = m_template.m_waitRound;

                onAuraEffect(false);

                foreach (LaunchObj funObj in m_funs.Values)
                {
                    funObj.PastRound();
                }
            }
            else
            {
                m_waitRound--;
            }
        }
    }
}
