using System.Reflection;
using UnityEngine;
using Xunit;

// J17: party and stages; J18: battle.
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

    static void GiveTickets(GameHost game, int n)
    {
        GameHost.Post("test/give", new Dictionary<string, string> { ["user"] = UserProfileManager.Ins.Account, ["item"] = "107", ["count"] = n.ToString() });
        UnityWebRequest.Instance.Post(new QueryItemAllRequest());
        Assert.True(game.WaitFor(() => Have(107) >= n));
    }

    // The stage list opens on the root group; group 1 shows its first main stage only (12 opens
    // when 11 is cleared).
    static void OpenGroup(GameHost game)
    {
        game.Run("call MainUIAnimTrigger OpenStage\ncall StageManager OnClick 1");
        Assert.Equal(1, GameHost.Find<StageManager>().ReuseViews[0].Count);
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
        GiveTickets(game, 3);
        OpenGroup(game);
        int ap = Coin(CoinDef.AP);
        game.Run("call StageManager OnSweep 11\ncall StageManager.m_sweepWindows OnAdd\ncall StageManager.m_sweepWindows OnAccept");
        Assert.True(game.WaitFor(() => GameHost.Find<StageManager>().m_sweepResult.gameObject.activeSelf), "sweep result");
        Assert.Equal(ap - 10, Coin(CoinDef.AP));
        Assert.Equal(1, Have(107));
        Assert.Equal(2, Have(101));
        Assert.Equal(100, UserProfileManager.Ins.Exp);
        Assert.Equal(2, UserProfileManager.Ins.Rank);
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
        GiveTickets(game, 11);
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

    // J18 as far as the first commit joins it: the prepared battle opens the battle scene; a wave
    // set in the monster slots loses HP under a hero's faith attack (150% on the weak faith, 50%
    // on the strong one); the deck's banner follows the tap and round notes; a reborn and a
    // play-again go through the server.
    [Fact]
    public void PreparedBattleOpensAndMonstersTakeDamageAndRebornIsPaid()
    {
        using var game = new GameHost("Batt");
        MonsterUI mob = EnterBattle(game);
        Assert.Equal(300, mob.HP);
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

        int shop = Coin(CoinDef.SHOP);
        game.Run("call ReliveDialog Reborn");
        Assert.True(game.WaitFor(() => Coin(CoinDef.SHOP) == shop - DataManager.Config.RebornCoin), "reborn paid");

        int ap = Coin(CoinDef.AP), statistic = BattleLogManager.Ins.statisticId;
        game.Run("call PlayAgain WantToPlay");
        Assert.True(game.WaitFor(() => BattleLogManager.Ins.statisticId > statistic), "played again");
        Assert.Equal(ap - 5, Coin(CoinDef.AP));
    }

    // Stage 11 prepared with no helper; the battle scene holds a wave of one monster (template 1:
    // RED, 300 HP, 50 attack, no defence).
    static MonsterUI EnterBattle(GameHost game)
    {
        OpenGroup(game);
        game.Run("call StageManager OnClick 11");
        Assert.True(game.WaitFor(() => GameHost.Find<FriendManager>().gameObject.activeInHierarchy));
        game.Run("call PartyManager GoBattle");
        Assert.True(game.WaitFor(() => BattleData.Ins != null && MonsterTeam.Ins != null), "battle scene");
        game.Frames(0.2);
        MonsterTeam.Ins.InitWave(new List<WaveMonsterInfo> { new WaveMonsterInfo { MonsterId = 1 } });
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
        int svn = TeamManager.Ins.m_data.SVN;
        game.Run("call MainUIAnimTrigger BackToMainMenu");
        Assert.True(game.WaitFor(() => TeamManager.Ins.m_data.SVN > svn), "party sent");
        TeamManager.Ins.m_data.party.slot2 = null;
        UnityWebRequest.Instance.Post(new QueryPartyRequest());
        Assert.True(game.WaitFor(() => TeamManager.Ins.m_data.party.slot2?.FirstOrDefault() == 2), "party kept");
    }
}
