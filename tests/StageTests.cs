using System.Reflection;
using UnityEngine;
using Xunit;

// Party and stages; battle.
public class StageTests
{
    static int Coin(CoinDef a_coin) { return UserProfileManager.Ins.GetCoin(a_coin); }

    static int Have(int a_item) { return ItemManager.Ins.GetItems().Find(x => x.template == a_item).count; }

    static MessageBox Box() { return GameObject.Find("UI Root").transform.Find("Warning_Pannel_Dynamic")?.GetComponent<MessageBox>(); }

    static bool Warned() { return Box()?.gameObject.activeSelf == true; }

    // A tap on the shown message box's yes (or, with one button, its OK) button.
    static void Yes(GameHost game, bool a_one = false)
    {
        Assert.True(Warned());
        EventDelegate.Execute((a_one ? Box().m_sure : Box().m_accept).GetComponent<UIButton>().onClick);
        game.Frames(0.3);
    }

    // Stage tickets bought in the shop.
    static void BuyTickets(GameHost game, int n)
    {
        game.Run("call ShopManager OnBuy 10" + string.Concat(Enumerable.Repeat("\ncall ShopCountChoiceWindows OnAdd", n - 1)) + "\ncall ShopCountChoiceWindows OnAccept");
        Assert.True(game.WaitFor(() => Have(107) >= n));
    }

    // The stage list opens on the root group; group 1 shows its first main stage only (12 opens
    // when 11 is cleared).
    static void OpenGroup(GameHost game, int a_shown = 1)
    {
        game.Run("call MainUIAnimTrigger OpenStage\ncall StageManager OnClick 1");
        Assert.Equal(a_shown, GameHost.Find<StageManager>().ReuseViews[0].Count);
    }

    [Fact]
    public void StageIsChosenWithAStrangerAndThePreparedWavesAreSaved()
    {
        using (new GameHost("Helper")) { }
        using var game = new GameHost("Sten");
        OpenGroup(game);
        int ap = Coin(CoinDef.AP);
        game.Run("call StageManager OnClick 11");
        var stage = GameHost.Find<StageManager>();
        var strangers = typeof(StageManager).GetField("fplist", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.True(game.WaitFor(() => ((List<FriendPacket>)strangers.GetValue(stage)).Count > 0), "stranger list");
        FriendPacket helper = ((List<FriendPacket>)strangers.GetValue(stage))[0];
        GameHost.Find<FriendManager>().OnBattleClick(helper);
        game.Run("call PartyManager OnSelectGroup Party1\ncall PartyManager GoBattle");
        Assert.True(game.WaitFor(() => BattleLogManager.Ins.statisticId > 0), "prepared battle");
        Assert.Equal(new List<int> { 1, 2 }, BattleLogManager.Ins.m_data.WaveIds);
        Assert.Equal(11, BattleLogManager.Ins.LittleStageId);
        Assert.Equal(helper.id, BattleLogManager.Ins.FriendID);
        Assert.Equal(ap - 5, Coin(CoinDef.AP));
        Assert.True(BattleLogManager.Ins.HasNextBattle);
    }

    [Fact]
    public void SweepPaysOutAndSpendsTicketsAndAP()
    {
        using var game = new GameHost("Swee");
        BuyTickets(game, 3);
        OpenGroup(game);
        int ap = Coin(CoinDef.AP);
        game.Run("call StageManager OnSweep 11\ncall StageManager.m_sweepWindows OnAdd\ncall StageManager.m_sweepWindows OnAccept");
        Assert.True(game.WaitFor(() => GameHost.Find<StageManager>().m_sweepResult.gameObject.activeSelf), "sweep result");
        Assert.Equal(ap - 10, Coin(CoinDef.AP));
        Assert.Equal(1, Have(107));
        Assert.Equal(2, Have(101));
        Assert.Equal(100, UserProfileManager.Ins.Exp);
        Assert.Equal(2, UserProfileManager.Ins.Rank);
        Assert.Equal(300, GameHost.Find<StageManager>().m_sweepResult.m_maxExp.Number);
        Assert.Equal(100, GameHost.Find<StageManager>().m_sweepResult.m_earnExp.Number);
    }

    // No VIP allowance and no tickets: the window stays shut with its warning, nothing is sent.
    [Fact]
    public void SweepWithoutTicketsWarnsAndSendsNothing()
    {
        using var game = new GameHost("Noti");
        OpenGroup(game);
        int ap = Coin(CoinDef.AP);
        game.Run("call StageManager OnSweep 11");
        Assert.True(Warned());
        Assert.False(GameHost.Find<StageManager>().m_sweepWindows.gameObject.activeSelf);
        game.Frames(1);
        Assert.Equal(ap, Coin(CoinDef.AP));
    }

    // Short of AP: buying the shortfall with shop coins replays the stage click; with too few
    // shop coins the shop warning shows and nothing is bought.
    [Fact]
    public void MissingAPIsBoughtWithShopCoinsOrRefused()
    {
        using var game = new GameHost("Apbu");
        BuyTickets(game, 11);
        OpenGroup(game);
        game.Run("call StageManager OnSweep 11\ncall StageManager.m_sweepWindows OnMax\ncall StageManager.m_sweepWindows OnAccept");
        Assert.True(game.WaitFor(() => Coin(CoinDef.AP) == 1), "sweeps spend the AP");
        Assert.Equal(10, Coin(CoinDef.SHOP));
        game.Run("call StageManager OnClick 11");
        Yes(game);
        Assert.True(game.WaitFor(() => Coin(CoinDef.AP) == 5), "AP bought");
        Assert.Equal(2, Coin(CoinDef.SHOP));
        game.Frames(0.5);
        Yes(game, true);
        Assert.True(game.WaitFor(() => BattleLogManager.Ins.BattleID == 11 && GameHost.Find<FriendManager>().gameObject.activeInHierarchy), "the click replayed");

        game.Run("call MainUIAnimTrigger OpenStage\ncall StageManager OnSweep 11\ncall StageManager.m_sweepWindows OnAccept");
        Assert.True(game.WaitFor(() => Coin(CoinDef.AP) == 0), "one more sweep");
        game.Run("call StageManager OnClick 11");
        Yes(game);
        game.Frames(0.5);
        Assert.True(Warned());
        Assert.Equal(2, Coin(CoinDef.SHOP));
    }

    // From the party screen: the battle scene sets up the prepared first wave (one monster of
    // template 1: RED, 300 HP) and deals a hand; red cards (the starting cards are red heroes)
    // tapped up to the round's AP end the round as perfect, the heroes hit the monster and, with
    // the wave cleared, the second wave (templates 1 and 2) comes into the slots. The heroes'
    // passive skill (the shipped data) reacts to the perfect round (PSCaller's DO_PERFECT_ACTION)
    // while its conditions hold (a combo of ten, the team's HP at half or more): each hero adds a
    // shield of a tenth of the team's HP; under half, nothing.
    [Fact]
    public void TappedCardsMakeTheHeroesAttackAndTheirSkillsReact()
    {
        using var game = new GameHost("Taps");
        Deal(UNOColor.RED, 60);
        MonsterUI mob = EnterBattle(game);
        Assert.Equal(300, mob.HP);
        int shield = 3 * Mathf.RoundToInt(BattleData.Ins.Max(BStat.HP) / 10f);
        TapAll(game);
        Assert.Equal("PERFECT", GameHost.Find<DeckMarquee>().m_sprite.spriteName);
        // Each hero's hit: its ATK times the ten red cards (more when critical).
        Assert.True(ConditionHelper.MaxDmgToMob >= 10 * BattleData.Ins.AllHero[0].Final(HeroParamDef.ATK));
        Assert.Equal(1, BattleData.Ins.Cur(BStat.WAVE_IDX));
        Assert.Equal(new List<int> { 300, 1000 }, MonsterTeam.Ins.AllAliveMob.ConvertAll(m => m.HP));
        Assert.False(BattleData.Ins.IsTapEnd);
        Assert.Equal(shield, BattleData.Ins.Cur(BStat.SHIELD));

        BattleData.Ins.ForceSetHP(BattleData.Ins.Max(BStat.HP) / 2 - 1);
        TapAll(game);
        Assert.Equal("PERFECT", GameHost.Find<DeckMarquee>().m_sprite.spriteName);
        Assert.Equal(shield, BattleData.Ins.Cur(BStat.SHIELD));

        // The last wave cleared: the server pays the stage's drops (item 101 and a stone) and, on its
        // first win, the first-pass bonus; the result shows them and offers to play again; stage 12
        // opens.
        int items = Have(101);
        Assert.True(game.WaitFor(() => GameHost.Find<PlayAgain>().gameObject.activeSelf), "result");
        Assert.Equal(items + 2, Have(101));
        Assert.Equal(2, GameHost.Find<ResultItemList>().GetComponentsInChildren<ResultDropBase>().Length);
        Assert.True(GameHost.Find<PassBonus>().firstPassTitle.activeSelf);
        Assert.True(GateDataManager.Ins.GetGate(11).m_success);
        game.Run("call PlayAgain ToMain");
        Assert.True(game.WaitFor(() => GameHost.Find<StageManager>()?.ReuseViews.Count > 0), "main menu");
        OpenGroup(game, 2);
    }

    static void TapAll(GameHost game)
    {
        for (int i = 0; i < BattleData.Ins.Max(BStat.AP); i++)
        {
            game.Run("call UNOCardForTap OnClick");
        }
    }

    // A card that does not follow the last one breaks the combo and ends the taps at once; a hero
    // with no card of its faith does not attack. The monster counts its rounds down and then hits
    // the team; a team without HP is offered a reborn, which the server charges, and the battle
    // goes on with full HP. Play-again prepares the stage anew.
    [Fact]
    public void BrokenComboEndsTheRoundAndMonsterHitsUntilRebornIsPaid()
    {
        using var game = new GameHost("Batt");
        Deal(UNOColor.GREEN);
        MonsterUI mob = EnterBattle(game);
        var deck = GameHost.Find<PhaseOneDeck>();
        BattleData.Ins.ForceSetHP(1);
        BreakCombo(game, deck);
        // The round is over (the monster has one round left) and the next has begun with no AP taken.
        Assert.Equal("BREAK OFF", GameHost.Find<DeckMarquee>().m_sprite.spriteName);
        Assert.Equal(2, ConditionHelper.WaveRound);
        Assert.Equal(0, BattleData.Ins.Cur(BStat.AP));
        Assert.Equal(300, mob.HP);
        Assert.False(BattleData.Ins.IsDead);
        BreakCombo(game, deck);
        Assert.True(game.WaitFor(() => GameHost.Find<ReliveDialog>().Showing), "reborn offered");
        Assert.True(BattleData.Ins.IsDead);

        int shop = Coin(CoinDef.SHOP);
        game.Run("call ReliveDialog Reborn");
        Assert.True(game.WaitFor(() => Coin(CoinDef.SHOP) == shop - DataManager.Config.RebornCoin), "reborn paid");
        Assert.True(game.WaitFor(() => BattleData.Ins.IsFull(BStat.HP) && deck.gameObject.activeSelf), "battle goes on");

        int ap = Coin(CoinDef.AP), statistic = BattleLogManager.Ins.statisticId;
        GameHost.Find<PlayAgain>().WantToPlay();
        Assert.True(game.WaitFor(() => BattleLogManager.Ins.statisticId > statistic), "played again");
        Assert.Equal(ap - 5, Coin(CoinDef.AP));
    }

    // A wave set in the monster slots loses HP under a hero's faith attack (150% on the weak
    // faith, 50% on the strong one); the deck's banner follows the tap and round notes.
    [Fact]
    public void FaithDecidesTheDamageAndTheBannerFollowsTheNotes()
    {
        using var game = new GameHost("Faith");
        MonsterUI mob = EnterBattle(game);
        MonsterTeam.Ins.ReceiveAtkDisplay(new HeroFaithAtk(HeroFaith.YELLOW, CharRace.HUMAN, 100));
        Assert.Equal(150, mob.HP);
        MonsterTeam.Ins.ReceiveAtkDisplay(new HeroFaithAtk(HeroFaith.GREEN, CharRace.HUMAN, 100));
        Assert.Equal(100, mob.HP);

        var marquee = GameHost.Find<DeckMarquee>();
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.TAP_CARD_GOOD);
        Assert.True(marquee.gameObject.activeSelf);
        Assert.Equal("GOOD", marquee.m_sprite.spriteName);
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.BEGIN_ROUND);
        Assert.False(marquee.gameObject.activeSelf);
    }

    // A green card (first taps are always a combo), then a blue one of another power.
    internal static void BreakCombo(GameHost game, PhaseOneDeck deck)
    {
        game.Run("call UNOCardForTap OnClick");
        var card = GameHost.Find<UNOCardForTap>();
        card.UData = new UNOData { UColor = UNOColor.BLUE, Power = deck.m_hintCard.UData.Power == UNOPower.UNO_SWORD ? UNOPower.UNO_GIFT : UNOPower.UNO_SWORD };
        game.Run("call UNOCardForTap OnClick");
    }

    // The next cards dealt, all of one colour.
    internal static void Deal(UNOColor a_color, int a_count = 40)
    {
        for (int i = 0; i < a_count; i++)
        {
            UNOEnv.Ins.AddWaitingColor(a_color, false);
        }
    }

    // Stage 11 prepared with no helper; the battle scene starts on its first wave, whose monster
    // has put on its talent.
    internal static MonsterUI EnterBattle(GameHost game)
    {
        OpenGroup(game);
        game.Run("call StageManager OnClick 11");
        Assert.True(game.WaitFor(() => GameHost.Find<FriendManager>().gameObject.activeInHierarchy));
        game.Run("call PartyManager GoBattle");
        Assert.True(game.WaitFor(() => MonsterTeam.Ins != null && MonsterTeam.Ins.AllAliveMob.Count == 1), "battle scene");
        game.Frames(0.2);
        Assert.True(game.WaitFor(() => !MonsterTeam.Ins.AllAliveMob[0].DoingAction), "talent");
        return MonsterTeam.Ins.AllAliveMob[0];
    }

    // A monster aura lasts its rounds (counted down by the aura round note); a monster's hit
    // comes off the team's HP.
    [Fact]
    public void MonsterAuraLastsItsRoundsAndMonsterHitsTheTeam()
    {
        using var game = new GameHost("Aura");
        MonsterUI mob = EnterBattle(game);
        mob.AddAura(new MobDmgReduce(1, mob, 40, ""));
        MonsterTeam.Ins.ReceiveAtkDisplay(new HeroFaithAtk(HeroFaith.BLUE, CharRace.HUMAN, 100));
        Assert.Equal(240, mob.HP);
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.AURA_NEXT_ROUND);
        Assert.False(mob.AuraMgr.HasAura(MobAuraType.DMG_REDUCE));
        MonsterTeam.Ins.ReceiveAtkDisplay(new HeroFaithAtk(HeroFaith.BLUE, CharRace.HUMAN, 100));
        Assert.Equal(140, mob.HP);

        BattleData.Ins.SetMax(BStat.HP, 1000);
        BattleData.Ins.ForceSetHP(1000);
        mob.SendDmg();
        Assert.True(ConditionHelper.LastHurtDmg > 0);
        Assert.Equal(1000 - ConditionHelper.LastHurtDmg, BattleData.Ins.Cur(BStat.HP));
    }

    // A card picked for a slot of the second team is sent when the party page is left, and the
    // server keeps it (a new sync of the party brings it back).
    [Fact]
    public void TeamMemberIsSentWhenThePartyPageIsLeft()
    {
        using var game = new GameHost("Team");
        var party = GameHost.Find<PartyManager>();
        game.Run("call MainUIAnimTrigger OpenParty\ncall PartyManager OnSelectGroup Party2\ncall PartyManager OnSelectMember Member6");
        party.OnSelectBack(CardManager.Ins.GetCard(2));
        Assert.Equal(2, TeamManager.Ins.GetTeamSlot(1)[0]);
        Assert.Equal(CardManager.Ins.GetCard(2).GetCharAttr().TotalAbility.Param[1], party.m_members[5].m_atk.Number);
        int svn = TeamManager.Ins.m_data.SVN;
        game.Run("call MainUIAnimTrigger BackToMainMenu");
        Assert.True(game.WaitFor(() => TeamManager.Ins.m_data.SVN > svn), "party sent");
        TeamManager.Ins.m_data.party.slot2 = null;
        UnityWebRequest.Instance.Post(new QueryPartyRequest());
        Assert.True(game.WaitFor(() => TeamManager.Ins.m_data.party.slot2?.FirstOrDefault() == 2), "party kept");
    }

    // A tapped hero whose skill is not ready shows its status (its stats and cooldown); at the
    // round's end the three heroes' passive skill gives a qi each, which covers the cooldown (3), and
    // a tap launches the skill: its hit goes to the monster (the least a hit deals, 1: no card of the
    // hero's faith tapped this round) and the qi is spent, so the skill waits.
    [Fact]
    public void TappedHeroLaunchesItsReadySkillOrShowsItsStatus()
    {
        using var game = new GameHost("Skill");
        Deal(UNOColor.GREEN);
        MonsterUI mob = EnterBattle(game);
        BattleLogic logic = GameHost.Find<BattleLogic>();
        HeroUI hero = logic.heroes[0];
        game.Run("call BattleLogic.heroes[0] OnClick");
        Assert.True(logic.heroStatus.Showing);
        Assert.Equal("3", logic.heroStatus.cdRound.text);
        Assert.Equal(hero.heroParam.Final(HeroParamDef.ATK).ToString(), logic.heroStatus.statAtk.toLabel.text);
        game.Run("call HeroStatusDialog Close");

        Assert.False(hero.asExe.CanLaunch());
        BreakCombo(game, GameHost.Find<PhaseOneDeck>());
        Assert.True(game.WaitFor(() => hero.asExe.CanLaunch()), "skill ready");
        game.Run("call BattleLogic.heroes[0] OnClick");
        Assert.Equal(299, mob.HP);
        Assert.False(hero.asExe.CanLaunch());
    }

    // A stranger chosen as the helper fights beside the team, built from its packet (its leader
    // card's template and skill level): its passive skill reacts to a perfect round as the three
    // heroes' do, so the shield is four tenths of the team's HP.
    [Fact]
    public void HelpersPassiveSkillActsBesideTheTeam()
    {
        using (new GameHost("Buddy")) { }
        using var game = new GameHost("Helped");
        Deal(UNOColor.RED);
        OpenGroup(game);
        game.Run("call StageManager OnClick 11");
        Assert.True(game.WaitFor(() => FriendDataManager.Ins.GetStrangers().Count > 0), "helpers");
        game.Run("call FriendManager OnBattleClick StageManager.fplist[0]\ncall PartyManager GoBattle");
        Assert.True(game.WaitFor(() => MonsterTeam.Ins != null && MonsterTeam.Ins.AllAliveMob.Count == 1), "battle scene");
        Assert.True(GameHost.Find<BattleLogic>().buddy.gameObject.activeSelf);
        TapAll(game);
        Assert.Equal(4 * Mathf.RoundToInt(BattleData.Ins.Max(BStat.HP) / 10f), BattleData.Ins.Cur(BStat.SHIELD));
    }
}
