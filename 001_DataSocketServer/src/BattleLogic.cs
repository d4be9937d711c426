using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle's flow. When the battle scene starts, the prepared stage (BattleLogManager), the
/// battle team with its skills and the first wave are set up and a round begins: the deck is dealt
/// and the taps fill the AP. When the deck ends the taps, the heroes attack with the cards of their
/// faith, the auras count a round and the living monsters count down and act. A cleared wave brings
/// the next one; when the last one is cleared the server is told and the result shows its drops,
/// the first-pass bonus and the play-again choice. A team without HP loses and is offered a reborn.
/// A tapped hero launches its skill when the team's qi (up to the highest cooldown) covers its
/// cooldown, else shows its status; the helper's passive skill plays beside the team's.
/// </summary>
public class BattleLogic : MonoBehaviour
{
    /// <summary>
    /// The taps of a round (the AP maximum) unless the stage lets the player choose them.
    /// </summary>
    public int roundAP = 10;
    public ReliveDialog reliveDialog;
    public ResultItemPreLoader resultLoader;
    public ResultItemList resultList;
    public PassBonus passBonus;
    public PlayAgain playAgain;
    /// <summary>
    /// The hero board: a place for each team position, hidden where the team has no hero.
    /// </summary>
    public List<HeroUI> heroes;
    public HeroStatusDialog heroStatus;
    public BuddyUI buddy;

    List<PSExecutorEx> psExes = new List<PSExecutorEx>();
    List<TempDropItem> drops;
    List<TempDropItem> firstDrops;

    static BattleLogic ins;
    public static BattleLogic Ins { get { return ins; } }

    void Awake()
    {
        ins = this;
    }

    void Start()
    {
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.END_ROUND, EndRound);
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.ROUND_NEXT, BeginRound);
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.CLICK_LAUNCH_SKILL, LaunchSkill);
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.OPEN_SKILL_DIALOG, OpenSkillDialog);
        LoadBattle();
    }

    void OnDestroy()
    {
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.END_ROUND, EndRound);
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.ROUND_NEXT, BeginRound);
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.CLICK_LAUNCH_SKILL, LaunchSkill);
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.OPEN_SKILL_DIALOG, OpenSkillDialog);
        WebResponseDispatcher.UnRegister(OPCode.BATTLE_END_RESPONSE, BattleEndResponse);
        reliveDialog = null;
        resultLoader = null;
        resultList = null;
        passBonus = null;
        playAgain = null;
        heroes = null;
        heroStatus = null;
        buddy = null;
        psExes = null;
        if (ins == this)
        {
            ins = null;
        }
    }

    void LoadBattle()
    {
        BattleData data = BattleData.Ins;
        ConditionHelper.GameInit();
        data.StageT = DataManager.instance.GetStorage<LittleStageTemplateStorage>().GetAt(BattleLogManager.Ins.LittleStageId);
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.LOAD_SCENE);

        int hp = 0, qi = 0;
        List<int> slot = TeamManager.Ins.GetTeamSlot(TeamManager.Ins.m_data.battleTeamId);
        for (int i = 0; i < slot.Count; ++i)
        {
            if (slot[i] <= 0)
            {
                heroes[i].gameObject.SetActive(false);
                continue;
            }
            CardPacket card = CardManager.Ins.GetCard(slot[i]);
            CharAbility ability = card.GetCharAttr().TotalAbility;
            HeroParam hero = new HeroParam(i, card.GetPlayerTemplate(), (HeroFaith)card.attribute, ability, card.sklv, card.pskill);
            data.AllHero.Add(hero);
            hp += ability.Param[(int)PlayerParam.P_HP];
            heroes[i].heroParam = hero;
            if (hero.ASTemplate != null)
            {
                heroes[i].asExe = new ASExecutor(hero, null);
                qi = Mathf.Max(qi, hero.ASTemplate.coolDownRound);
            }
            if (hero.PSTemplate != null)
            {
                // The hero board shows no skill effects.
                psExes.Add(new PSExecutorEx(hero, () => { }, open => { }));
            }
        }
        // The helper (FriendId -1: none) is its template with the skill level of its packet.
        FriendPacket friend = FriendDataManager.Ins.GetBuddyPacket(BattleLogManager.Ins.FriendID);
        if (friend.template > 0)
        {
            PlayerTemplate template =
                DataManager.instance.GetStorage<PlayerTemplateStorage>().GetAt(friend.template);
            data.BuddyParam = new HeroParam(slot.Count, template, HeroFaith.NONE,
                template.m_initAbility, friend.sklv, friend.sklv);
        }
        buddy.Load();
        data.SetMax(BStat.HP, hp);
        data.SetMax(BStat.QI, qi);
        data.ForceSetHP(hp);
        data.SetMax(BStat.AP, BattleLogManager.Ins.CustomAP > 0 ? BattleLogManager.Ins.CustomAP : roundAP);

        data.SetCur(BStat.WAVE_IDX, 0);
        EnumEventListener<PSNote>.Ins.Call(PSNote.BEGIN_GAME);
        EnterWave();
        BeginRound();
    }

    void EnterWave()
    {
        ConditionHelper.WaveReset();
        int waveId = BattleLogManager.Ins.m_data.WaveIds[BattleData.Ins.Cur(BStat.WAVE_IDX)];
        MonsterTeam.Ins.InitWave(DataManager.instance.GetStorage<WaveTemplateStorage>().GetAt(waveId).m_monsters);
    }

    /// <summary>
    /// Also what a reborn goes on with (ROUND_NEXT).
    /// </summary>
    void BeginRound(params object[] objs)
    {
        ConditionHelper.RoundReset();
        BattleData.Ins.AllHero.ForEach(hero => hero.PastRound());
        psExes.ForEach(ps => ps.PastRound());
        buddy.RoundProgress();
        BattleData.Ins.IsTapEnd = false;
        BattleData.Ins.SetCur(BStat.AP, 0);
        BattleUIManager.Ins.UpdateMaxAP();
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.BEGIN_ROUND);
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.TIMER_START);
        EnumEventListener<PSNote>.Ins.Call(PSNote.BEGIN_ROUND);
    }

    void EndRound(params object[] objs)
    {
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.TIMER_STOP);
        EnumEventListener<PSNote>.Ins.Call(PSNote.BEFORE_HERO_ATTACK);
        foreach (HeroParam hero in BattleData.Ins.AllHero)
        {
            // A hero without a card of its faith this round does not attack.
            if (hero.TimeAtk > 0 && MonsterTeam.Ins.AllAliveMob.Count > 0)
            {
                hero.DoAttack = true;
                MonsterTeam.Ins.ReceiveAtkDisplay(new HeroNormalAtk(hero));
            }
        }
        EnumEventListener<PSNote>.Ins.Call(PSNote.AFTER_HERO_ATTACK);
        EnumEventListener<PSNote>.Ins.Call(PSNote.END_ROUND);
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.AURA_NEXT_ROUND);
        StartCoroutine(MonstersAct());
    }

    /// <summary>
    /// A tapped hero's ready skill: its hits go to the monsters as the normal attack's do.
    /// </summary>
    void LaunchSkill(params object[] objs)
    {
        ASExecutor asExe = ((HeroUI)objs[0]).asExe;
        List<AtkToMob> atks = asExe.PrepareLaunch();
        if (atks != null)
        {
            atks.ForEach(MonsterTeam.Ins.ReceiveAtkDisplay);
        }
        asExe.LaunchEffect();
    }

    void OpenSkillDialog(params object[] objs)
    {
        heroStatus.hero = (HeroUI)objs[0];
        heroStatus.Show();
    }

    IEnumerator MonstersAct()
    {
        foreach (MonsterUI mob in new List<MonsterUI>(MonsterTeam.Ins.AllAliveMob))
        {
            mob.CountRound();
            mob.DoAction();
            while (mob.DoingAction)
            {
                yield return null;
            }
            mob.ResetRound();
        }
        // A strike-back the hits set off (even of a monster killed since) lands before the outcome.
        while (MonsterTeam.Ins.AnyMobActing)
        {
            yield return null;
        }

        if (BattleData.Ins.IsDead)
        {
            EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.PLAYER_LOSE);
            reliveDialog.Show();
        }
        else if (MonsterTeam.Ins.AllAliveMob.Count > 0)
        {
            BeginRound();
        }
        else if (BattleData.Ins.Cur(BStat.WAVE_IDX) + 1 < BattleLogManager.Ins.m_data.WaveIds.Count)
        {
            BattleData.Ins.SetCur(BStat.WAVE_IDX, BattleData.Ins.Cur(BStat.WAVE_IDX) + 1);
            EnterWave();
            BeginRound();
        }
        else
        {
            EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.PLAYER_WIN);
            WebResponseDispatcher.Register(OPCode.BATTLE_END_RESPONSE, BattleEndResponse);
            BattleEndRequest req = new BattleEndRequest();
            req.attack = ConditionHelper.MaxDmgToMob;
            req.heal = ConditionHelper.MaxHeal;
            req.cus_ap = BattleLogManager.Ins.CustomAP;
            req.statisticId = BattleLogManager.Ins.statisticId;
            UnityWebRequest.Instance.Post(req);
        }
    }

    void BattleEndResponse(string jsonText)
    {
        WebResponseDispatcher.UnRegister(OPCode.BATTLE_END_RESPONSE, BattleEndResponse);
        BattleEndResponse res = JsonConverter.ToObject<BattleEndResponse>(jsonText);
        drops = ToDropItems(res.item);
        firstDrops = ToDropItems(res.firstitem);
        resultLoader.AddLoadList(drops);
        resultLoader.AddLoadList(firstDrops);
        resultLoader.onLoadComplete = ShowResult;
        resultLoader.Load();
    }

    /// <summary>
    /// One gift a drop; game coins are not gifts.
    /// </summary>
    static List<TempDropItem> ToDropItems(List<DropData> list)
    {
        List<TempDropItem> items = new List<TempDropItem>();
        foreach (DropData d in list)
        {
            if (d.m_type == DropType.GAME)
            {
                continue;
            }
            TempDropItem item = new TempDropItem();
            item.itemType = d.m_type == DropType.ITEM ? DropItemType.NORMAL_ITEM : d.m_type == DropType.ENCHANT ? DropItemType.ENCHANT_STONE : DropItemType.CASH;
            item.templateId = d.m_id;
            items.Add(item);
        }
        return items;
    }

    void ShowResult()
    {
        resultList.onEnd = ShowBonus;
        resultList.Show(drops);
    }

    void ShowBonus()
    {
        if (firstDrops.Count > 0)
        {
            passBonus.Show(firstDrops, BonusType.FIRST_PASS);
        }
        playAgain.Show(BackToMain);
    }

    public void BackToMain()
    {
        IntervalCamera.Instance.stageName = "MainUI";
        IntervalCamera.Instance.SetEnable(true, true);
    }

    /// <summary>
    /// After a paid reborn: the team comes back with full HP and the battle goes on with the next
    /// round.
    /// </summary>
    public void Relive()
    {
        BattleData.Ins.ForceSetHP(BattleData.Ins.Max(BStat.HP));
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.ROUND_NEXT);
    }
}
