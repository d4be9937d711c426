using UnityEngine;

/// <summary>
/// One hero of the battle team, or the buddy: its template and skills, stats from the card's
/// ability, its own hero auras and its plugins. A hero built with no arguments is a mock hero with
/// no template, no faith and zero stats.
/// </summary>
public class HeroParam
{
    public ASExecutor asExe;
    public BuffIconListBase buffIconList;
    public HeroPlugBuilder plugBuilder;
    public SimpleTimer plugTimer;

    public HeroParamAuraSet activeAuras = new HeroParamAuraSet();
    public HeroParamAuraSet passiveAuras = new HeroParamAuraSet();

    /// <summary>
    /// Damage this hero dealt in the current round; PastRound clears it.
    /// </summary>
    public int RoundDealAtk;
    /// <summary>
    /// Whether this hero attacked in the current round; PastRound clears it.
    /// </summary>
    public bool DoAttack;
    public AtkTargetCount AtkMobCount = AtkTargetCount.ONE;

    PlayerTemplate template;
    SkillTemplate asTemplate;
    PassiveSkillTemplate psTemplate;
    CharAbility ability = new CharAbility();
    HeroFaith faith = HeroFaith.NONE;
    int teamPosId;
    int psAuraIdx;

    public HeroParam() { }

    /// <summary>
    /// Skill levels pick the active skill and the passive skill of the template; both auras sets
    /// start counting rounds at once.
    /// </summary>
    public HeroParam(int teamPosId, PlayerTemplate template, HeroFaith faith, CharAbility ability, int asLevel, int psLevel)
    {
        this.teamPosId = teamPosId;
        this.template = template;
        this.faith = faith;
        this.ability = ability;
        asTemplate = template.GetActiveSkill(asLevel);
        psTemplate = template.GetSupportSkill(psLevel);
        activeAuras.RegistEvent();
        passiveAuras.RegistEvent();
    }

    public int TeamPosId { get { return teamPosId; } }
    public PlayerTemplate Template { get { return template; } }
    public SkillTemplate ASTemplate { get { return asTemplate; } }
    public PassiveSkillTemplate PSTemplate { get { return psTemplate; } }
    public HeroFaith Faith { get { return faith; } }
    public CharRace CRace { get { return template != null ? template.m_race : CharRace.NO_CARE; } }
    public CharType CType { get { return template != null ? template.m_charType : CharType.LENGTH; } }

    /// <summary>
    /// A new index on every read, so a never-cover passive aura gets a group of its own each time.
    /// </summary>
    public int TempPSAuraIdx { get { return psAuraIdx++; } }

    /// <summary>
    /// The card's value; FAITH_ATK_PCT has no slot in the ability and is 0. From TIME on the
    /// ability's slots sit one below HeroParamDef.
    /// </summary>
    public float Base(HeroParamDef def)
    {
        if (def == HeroParamDef.FAITH_ATK_PCT)
        {
            return 0f;
        }
        int idx = def < HeroParamDef.FAITH_ATK_PCT ? (int)def : (int)def - 1;
        return ability.Param[idx];
    }

    public int BaseToInt(HeroParamDef def)
    {
        return Mathf.RoundToInt(Base(def));
    }

    /// <summary>
    /// Base with the aura percentages of both aura sets: added as points to the values that are
    /// percentages already (critical rate, critical damage, faith attack), as a percent of the
    /// base to the others. Example: ATK 200 with auras of 10 and 5 gives 230.
    /// </summary>
    public float Final(HeroParamDef def)
    {
        float pct = activeAuras.Param(def) + passiveAuras.Param(def);
        if (def == HeroParamDef.CRI_PCT || def == HeroParamDef.CRI_DMG_PCT || def == HeroParamDef.FAITH_ATK_PCT)
        {
            return Base(def) + pct;
        }
        return Base(def) * (100f + pct) / 100f;
    }

    /// <summary>
    /// This round's attack, from the cards of this hero's faith tapped so far, on the card's ATK: a
    /// normal hit adds the auras' percentages itself (HeroNormalAtk).
    /// </summary>
    public int TimeAtk
    {
        get { return BattleFormula.Ins.HeroAtk(this, Base(HeroParamDef.ATK)); }
    }

    /// <summary>
    /// Rolls the critical rate, e.g. 25 hits one time in four.
    /// </summary>
    public bool IsCritical()
    {
        return Random.Range(0f, 100f) < Final(HeroParamDef.CRI_PCT);
    }

    public void AddActiveAura(HeroAura aura)
    {
        aura.SetHeroParam(this);
        activeAuras.Add(aura);
    }

    public void AddPassiveAura(HeroAura aura)
    {
        aura.SetHeroParam(this);
        passiveAuras.Add(aura);
    }

    public void CancelPassiveAura(string groupId, string tagId)
    {
        passiveAuras.ForceCancel(groupId, tagId);
    }

    public bool HasActiveAura(string groupId)
    {
        return activeAuras.HasAura(groupId);
    }

    /// <summary>
    /// A passive skill's attack goes to the monsters and shows at once.
    /// </summary>
    public void DoPassiveSkillAtk(AtkToMob atk)
    {
        MonsterTeam.Ins.ReceiveAtkDisplay(atk);
    }

    public void PastRound()
    {
        RoundDealAtk = 0;
        DoAttack = false;
    }
}
