using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The team's side of a battle: the heroes and buddy, the team stats (HP, shield, SP, AP, qi,
/// wave), damage taken and healing, and the team auras. Maximums are set with SetMax; AP and SP
/// maximums also follow the auras' additions and the gift point percentages.
/// </summary>
public class BattleData : MonoBehaviour
{
    /// <summary>
    /// Outline colour of a monster of each faith, indexed by HeroFaith.
    /// </summary>
    public Color[] m_outlineColors;

    public List<HeroParam> AllHero = new List<HeroParam>();
    public HeroParam BuddyParam;
    public LittleStageTemplate StageT { get; set; }

    public bool IsTapEnd;
    public bool InPhaseOne;

    /// <summary>
    /// Aura bookkeeping read by the round timer, the gift points and the damage taken.
    /// </summary>
    public float timeFromAura;
    public int giftPointFromAura;
    public int silenceCount;
    public int dmgImmunityCount;

    /// <summary>
    /// Factors on damage taken: all faiths, each faith (by HeroFaith), and one-hit reductions.
    /// </summary>
    public PctMultipledValue m_dmgPct = new PctMultipledValue();
    public List<PctMultipledValue> m_faithDmgPct = new List<PctMultipledValue>();
    public GroupPct instantDmgPct = new GroupPct();
    public PctMultipledValue maxGiftPointPct = new PctMultipledValue();

    HeroAuraSet activeTeamAuras = new HeroAuraSet();
    HeroAuraSet passiveTeamAuras = new HeroAuraSet();

    int[] cur = new int[(int)BStat.LENGTH];
    int[] max = new int[(int)BStat.LENGTH];
    int[] baseMax = new int[(int)BStat.LENGTH];
    int[] addMax = new int[(int)BStat.LENGTH];
    float anger;

    static BattleData m_instance;
    public static BattleData Ins { get { return m_instance; } }

    void Awake()
    {
        m_instance = this;
        for (int i = 0; i < (int)HeroFaith.LENGTH; i++)
        {
            m_faithDmgPct.Add(new PctMultipledValue());
        }
    }

    void Start()
    {
        activeTeamAuras.RegistEvent();
        passiveTeamAuras.RegistEvent();
    }

    void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    public UNOEnv Env { get { return UNOEnv.Ins; } }

    /// <summary>
    /// The hero at a team position, the buddy included; null when there is none.
    /// </summary>
    public HeroParam Hero(int teamPosId)
    {
        HeroParam hero = AllHero.Find(h => h.TeamPosId == teamPosId);
        if (hero == null && BuddyParam != null && BuddyParam.TeamPosId == teamPosId)
        {
            hero = BuddyParam;
        }
        return hero;
    }

    public List<HeroParam> HeroOfType(CharType type)
    {
        return AllHero.FindAll(h => h.CType == type);
    }

    public List<HeroParam> HeroOfRace(CharRace race)
    {
        return AllHero.FindAll(h => h.CRace == race);
    }

    public int Cur(BStat stat) { return cur[(int)stat]; }
    public int Max(BStat stat) { return max[(int)stat]; }

    public float Rate(BStat stat)
    {
        return max[(int)stat] == 0 ? 0f : (float)cur[(int)stat] / max[(int)stat];
    }

    public bool IsFull(BStat stat)
    {
        return cur[(int)stat] >= max[(int)stat];
    }

    public bool IsDead { get { return Cur(BStat.HP) <= 0; } }
    public bool IsSilence { get { return silenceCount > 0; } }

    /// <summary>
    /// Kept between 0 and the maximum; the shield and the wave index have no maximum.
    /// </summary>
    public void SetCur(BStat stat, int val)
    {
        bool noMax = stat == BStat.SHIELD || stat == BStat.WAVE_IDX;
        cur[(int)stat] = Mathf.Clamp(val, 0, noMax ? int.MaxValue : max[(int)stat]);
    }

    public void SetMax(BStat stat, int val)
    {
        baseMax[(int)stat] = val;
        CalcMax(stat);
    }

    public void AdditionMaxStat(BStat stat, int add)
    {
        addMax[(int)stat] += add;
        CalcMax(stat);
    }

    public void CalcMaxSP()
    {
        CalcMax(BStat.SP);
    }

    /// <summary>
    /// Base plus additions; SP is then scaled by the gift point percentages, e.g. 100 at 80 gives
    /// 80. A current value above the new maximum drops to it.
    /// </summary>
    void CalcMax(BStat stat)
    {
        int i = (int)stat;
        max[i] = baseMax[i] + addMax[i];
        if (stat == BStat.SP)
        {
            max[i] = Mathf.RoundToInt(max[i] * maxGiftPointPct.Val);
        }
        if (stat != BStat.SHIELD && stat != BStat.WAVE_IDX)
        {
            SetCur(stat, cur[i]);
        }
    }

    public void ForceSetHP(int hp)
    {
        SetCur(BStat.HP, hp);
        EnumEventListener<PSNote>.Ins.Call(PSNote.HP_CHANGE);
    }

    public void AddShield(int val)
    {
        SetCur(BStat.SHIELD, Cur(BStat.SHIELD) + val);
    }

    public void AddQi(int val)
    {
        SetCur(BStat.QI, Cur(BStat.QI) + val);
        EnumEventListener<PSNote>.Ins.Call(PSNote.QI_CHANGE);
    }

    public void UseQi(int val)
    {
        SetCur(BStat.QI, Cur(BStat.QI) - val);
        EnumEventListener<PSNote>.Ins.Call(PSNote.QI_CHANGE);
    }

    public void AddSP(int val)
    {
        SetCur(BStat.SP, Cur(BStat.SP) + val);
    }

    /// <summary>
    /// Anger gathers in fractions; each whole point becomes one SP, e.g. 0.4 three times gives 1 SP
    /// and keeps 0.2.
    /// </summary>
    public void AddAnger(float val)
    {
        anger += val;
        int whole = (int)anger;
        if (whole != 0)
        {
            anger -= whole;
            AddSP(whole);
        }
    }

    /// <summary>
    /// Heal shown at once with its effect and sound.
    /// </summary>
    public void SkillHeal(int val)
    {
        HealWithDisplayLater(val);
        UIEffectCenter.Ins.PlayOnce(UIEffectTiming.HEAL);
        SoundManager.Ins.Play(DataManager.Config.SEHeroHeal);
    }

    /// <summary>
    /// Heals now; what goes past the maximum is counted as overheal and raises HEAL_OVERFLOW.
    /// </summary>
    public void HealWithDisplayLater(int val)
    {
        int over = Cur(BStat.HP) + val - Max(BStat.HP);
        SetCur(BStat.HP, Cur(BStat.HP) + val);
        ConditionHelper.SetMaxHeal(val);
        EnumEventListener<PSNote>.Ins.Call(PSNote.HP_CHANGE);
        if (over > 0)
        {
            ConditionHelper.OverHeal += over;
            EnumEventListener<PSNote>.Ins.Call(PSNote.HEAL_OVERFLOW);
        }
    }

    /// <summary>
    /// A monster's hit on the team: one-hit reductions apply and are used up, an immunity takes all
    /// of it, the shield takes it first unless the hit ignores shields. With trigger false (a
    /// counterattack) the passive skills are not told before and after.
    /// </summary>
    public void Hurt(AtkToPlayer atk, bool trigger)
    {
        ConditionHelper.LastHurt = atk;
        if (trigger)
        {
            EnumEventListener<PSNote>.Ins.Call(PSNote.BEFORE_HURT);
        }

        int dmg = dmgImmunityCount > 0 ? 0 : Mathf.RoundToInt(atk.CalcDmg() * instantDmgPct.Val);
        instantDmgPct.Clear();
        if (trigger)
        {
            EnumEventListener<PSNote>.Ins.Call(PSNote.BEFORE_HURT_APPLY_TO_HP_SHIELD);
        }

        int toHP = dmg;
        if (!atk.ignoreShield)
        {
            int toShield = Mathf.Min(Cur(BStat.SHIELD), dmg);
            SetCur(BStat.SHIELD, Cur(BStat.SHIELD) - toShield);
            toHP -= toShield;
        }
        SetCur(BStat.HP, Cur(BStat.HP) - toHP);

        ConditionHelper.LastHurtDmg = dmg;
        ConditionHelper.RoundHurt += dmg;
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.HERO_TEAM_HURT, atk, dmg);
        EnumEventListener<PSNote>.Ins.Call(PSNote.HP_CHANGE);
        if (trigger)
        {
            EnumEventListener<PSNote>.Ins.Call(PSNote.AFTER_HURT);
        }
    }

    public void AddActiveTeamAura(TeamAura aura)
    {
        activeTeamAuras.Add(aura);
    }

    public void AddPassiveTeamAura(TeamAura aura)
    {
        passiveTeamAuras.Add(aura);
    }

    public void CancelPassiveTeamAura(string groupId, string tagId)
    {
        passiveTeamAuras.ForceCancel(groupId, tagId);
    }

    public bool HasActiveAura(string groupId)
    {
        return activeTeamAuras.HasAura(groupId);
    }

    /// <summary>
    /// Whether any team aura or any hero's aura is a buff.
    /// </summary>
    public bool PlayerHasBuff()
    {
        if (activeTeamAuras.HasBuff() || passiveTeamAuras.HasBuff())
        {
            return true;
        }
        return AllHero.Exists(h => h.activeAuras.HasBuff() || h.passiveAuras.HasBuff());
    }

    public Color GetOutlineColor(HeroFaith faith)
    {
        int i = (int)faith;
        return m_outlineColors != null && i < m_outlineColors.Length ? m_outlineColors[i] : Color.white;
    }

    /// <summary>
    /// Damage reductions kept by group: a group holds one percent (a new one replaces it), groups
    /// multiply, e.g. 20 and 50 leave 0.8 * 0.5 = 0.4 of the hit.
    /// </summary>
    public class GroupPct
    {
        Dictionary<int, int> groups = new Dictionary<int, int>();

        public void AddVal(int groupId, int pct)
        {
            groups[groupId] = pct;
        }

        public float Val
        {
            get
            {
                float val = 1f;
                foreach (int pct in groups.Values)
                {
                    val *= (100 - pct) / 100f;
                }
                return val;
            }
        }

        public void Clear()
        {
            groups.Clear();
        }
    }
}
