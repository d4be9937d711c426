using UnityEngine;
using Xunit;

// Card bag; card details and training.
public class CardTests
{
    // A test's own call putting items in this player's bag, then the item list fetched.
    static void Give(GameHost game, int a_item, int a_count)
    {
        // The reply to the give is not read; the item list is asked for again so the client's bag
        // holds the new items, and one second of frames lets that reply arrive.
        GameHost.Post("test/give", new Dictionary<string, string> { ["user"] = UserProfileManager.Ins.Account, ["item"] = a_item.ToString(), ["count"] = a_count.ToString() });
        UnityWebRequest.Instance.Post(new QueryItemAllRequest());
        game.Frames(1);
    }

    // Uses items from the item bag as its buttons do (10 role pieces: a card of template 1, after a
    // yes; a coin item: 5000 game coins, through the count window).
    static void Use(GameHost game, int a_item, int a_times)
    {
        var bag = GameHost.Find<BagManager>();
        // BagManager's list is private, so reflection reads it; the OnUse command takes a position
        // in that list, not an item id. If the item is missing, FindIndex yields -1 and that is
        // the position typed.
        var list = (List<BagStruct>)typeof(BagManager).GetField("m_list", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(bag);
        for (int i = 0; i < a_times; i++)
        {
            // The position is found again on every pass, so it follows whatever the previous use
            // did to the list.
            game.Run("call BagManager OnUse " + list.FindIndex(x => x.sub_id == a_item));
            // Item 501 answers with a yes box; every other item goes through the count window, one
            // OnAdd press and then OnAccept.
            if (a_item == 501) Accept(game);
            else game.Run("call BagCountChoiceWindows OnAdd\ncall BagCountChoiceWindows OnAccept");
            // A second and a half lets the server's reply and the bag's redraw finish before the
            // next use.
            game.Frames(1.5);
        }
    }

    static CardPacket Card(int a_id) { return CardManager.Ins.GetCard(a_id); }

    static int Coin(CoinDef a_coin) { return UserProfileManager.Ins.GetCoin(a_coin); }

    /// <summary>
    /// The null-conditional gives null when the panel is absent, and comparing with true turns that
    /// into false, so a missing panel counts as no warning.
    /// </summary>
    static bool Warned() { return GameObject.Find("UI Root").transform.Find("Warning_Pannel_Dynamic")?.gameObject.activeSelf == true; }

    // The garden upgrade page redraws on every item change and throws while the server's
    // garden info holds no sites, which stops the client's response loop; it is taken out here.
    static void NoGardenPage(GameHost game) { UnityEngine.Object.Destroy(GameHost.Find<GardenUpgradeManager>()); game.Frames(0.1); }

    /// <summary>
    /// Calls the box's yes delegate directly, as its button would, then runs a fifth of a second of
    /// frames for the request it sends.
    /// </summary>
    static void Accept(GameHost game) { GameHost.Find<WarningBoxLine2>().AcceptResponse(); game.Frames(0.2); }

    [Fact]
    public void CardBagListsSortsFiltersLocksSellsAndExpands()
    {
        using var game = new GameHost("Cara");
        NoGardenPage(game);
        var bag = GameHost.Find<CardBagManager>();
        // Cara's first bag view shows three cards at the start.
        Assert.Equal(3, bag.ReuseViews[0].Count);

        // Sorting twice on the same key must list the cards in the reverse of the first sort: the
        // ids taken after the first call are reversed and compared with the list after the second.
        game.Run("call CardBagManager Sort 3");
        var ids = bag.ReuseViews[0].m_list.ConvertAll(x => x.id);
        game.Run("call CardBagManager Sort 3");
        ids.Reverse();
        Assert.Equal(ids, bag.ReuseViews[0].m_list.ConvertAll(x => x.id));

        // Tab 2 with race filter 1 leaves only card 2; clearing the filter brings back all three.
        game.Run("call CardBagManager Tab 2\ncall CardBagFilter Toggle Race 1 true");
        game.Frames(0.3);
        Assert.True(bag.Views[2].activeSelf);
        Assert.Equal(new[] { 2 }, bag.ReuseViews[2].m_list.ConvertAll(x => x.id));
        game.Run("call CardBagFilter BtnClear");
        Assert.Equal(3, bag.ReuseViews[2].Count);

        // Selects card 2 on the first tab and locks it; the wait ends once bit 0x08 of its flag is
        // set.
        game.Run("call CardBagManager Tab 0\ncall CardBagManager.ReuseViews[0] OnBtnClick 2\ncall CardBagManager OnLockClick");
        Assert.True(game.WaitFor(() => (Card(2).flag & 0x08) != 0));

        // The first cards are the team; two new ones are sold.
        Give(game, 501, 20);
        // Two uses of ten pieces each bring the bag from three cards to five; the sale then marks
        // entries 4 and 5 and returns it to three.
        Use(game, 501, 2);
        Assert.True(game.WaitFor(() => bag.ReuseViews[0].Count == 5));
        game.Run("call CardBagManager Sell\ncall CardBagManager.ReuseViews[0] OnMulti 4 true\ncall CardBagManager.ReuseViews[0] OnMulti 5 true\ncall CardBagManager OnSell");
        // The price label shows 20 before the yes; after it the Soul coins reach 20 and the size
        // label reads 3.
        Assert.Equal(20, bag.m_curPriceNumber.Number);
        Accept(game);
        Assert.True(game.WaitFor(() => Coin(CoinDef.Soul) == 20));
        Assert.True(game.WaitFor(() => bag.ReuseViews[0].Count == 3));
        Assert.Equal(3, bag.m_curSize.Number);

        // One expansion with a yes raises CardSize to 5, shows 55 on the size label and leaves 5
        // shop coins.
        game.Run("call CardBagManager Expand");
        Accept(game);
        Assert.True(game.WaitFor(() => UserProfileManager.Ins.CardSize == 5));
        Assert.Equal(55, bag.m_cardSize.Number);
        Assert.Equal(5, Coin(CoinDef.SHOP));
    }

    [Fact]
    public void ExpandingWithoutShopCoinsWarnsAndSendsNothing()
    {
        using var game = new GameHost("Dan");
        var bag = GameHost.Find<CardBagManager>();
        // Two expansions spend all the shop coins and bring CardSize to 10, so the third one below
        // is asked for with no coins left.
        for (int i = 0; i < 2; i++)
        {
            game.Run("call CardBagManager Expand");
            Accept(game);
            game.Frames(1);
        }
        Assert.Equal(0, Coin(CoinDef.SHOP));
        Assert.Equal(10, UserProfileManager.Ins.CardSize);
        // Clearing AcceptResponse first means a still-null delegate after the third Expand proves
        // no yes action was set up, and CardSize staying at 10 shows nothing was sent.
        GameHost.Find<WarningBoxLine2>().AcceptResponse = null;
        game.Run("call CardBagManager Expand");
        game.Frames(1);
        Assert.True(Warned());
        Assert.Null(GameHost.Find<WarningBoxLine2>().AcceptResponse);
        Assert.Equal(10, UserProfileManager.Ins.CardSize);
    }

    [Fact]
    public void CardTrainingRaisesEachStatTheServerGrants()
    {
        using var game = new GameHost("Eve");
        NoGardenPage(game);
        var info = GameHost.Find<CardInfoManager>();
        // The card's training page opens (the animator's part: its object comes on).
        game.Run("call CardBagManager.ReuseViews[0] OnBtnClick 1\ncall CardBagManager OnFuncTrainClick\ncall CardInfoManager.gameObject SetActive true");
        // The first stat of card 1's total ability before any training, the baseline for the rise
        // checked after the exp loop.
        int hp = Card(1).GetCharAttr().TotalAbility.Param[0];

        // Add exp: each click takes what the next level needs, for TP and game coins.
        for (int exp = 0; exp < 100;)
        {
            // Each pass waits until exp passes the last value read; a pass with no rise fails the
            // test after WaitFor's twenty seconds instead of looping forever. The loop stops once
            // exp reaches 100.
            game.Run("call CardInfoManager OnTrainClick\ncall CardInfoManager OnTrainSure");
            Assert.True(game.WaitFor(() => Card(1).exp > exp));
            exp = Card(1).exp;
            game.Frames(0.4);
        }
        // Exp lands on exactly 100, the training leaves 10 TP and no game coins, the first stat
        // has risen and the train button is off.
        Assert.Equal(100, Card(1).exp);
        Assert.Equal(10, Coin(CoinDef.TP));
        Assert.Equal(0, Coin(CoinDef.GAME));
        Assert.True(Card(1).GetCharAttr().TotalAbility.Param[0] > hp);
        Assert.False(info.m_train_btn.isEnabled);

        // Gives and uses the items the later steps spend, plus twenty pieces that become cards 4
        // and 5 for the plus and passive-skill sacrifices.
        Give(game, 204, 2);
        Use(game, 204, 1);
        Give(game, 201, 1);
        Give(game, 202, 1);
        Give(game, 203, 3);
        Give(game, 501, 20);
        Use(game, 501, 2);
        // The wait covers both the coin item's game coins and the two new cards.
        Assert.True(game.WaitFor(() => Coin(CoinDef.GAME) == 10000 && CardManager.Ins.GetCards().Count == 5));

        game.Run("call CardBagManager OnFuncRankClick");
        // With the new items the rank-up button is on, and a rank up raises the rank to 1.
        Assert.True(info.m_rankup_btn.isEnabled);
        game.Run("call CardInfoManager OnRankUpClick");
        Assert.True(game.WaitFor(() => Card(1).rank == 1));
        game.Frames(0.5);

        // Skill up succeeds here with the rank at 1; the Fay test below shows it refused at rank
        // 0.
        game.Run("call CardInfoManager OnSkillUpClick");
        Assert.True(game.WaitFor(() => Card(1).sklv == 1));
        game.Frames(0.5);

        // Choosing glow index 1 and selection 1 leaves a one-entry glow array holding 1.
        game.Run("call CardInfoManager OnGlowIndexChanged 1\ncall CardInfoManager OnGlowSelectChanged 1\ncall CardInfoManager OnGlowClick");
        Assert.True(game.WaitFor(() => Card(1).glow.Length == 1 && Card(1).glow[0] == 1));
        game.Frames(0.5);

        game.Run("call CardInfoManager OnRefreshClick");
        // Each lstat entry packs two values as quotient and remainder by CARD_REFRESH_MASK; a roll
        // changes the quotient, so the wait ends when the first entry's halves differ or the
        // second entry is no longer zero.
        Assert.True(game.WaitFor(() => Card(1).lstat[0] / Define.CARD_REFRESH_MASK != Card(1).lstat[0] % Define.CARD_REFRESH_MASK || Card(1).lstat[1] != 0));
        game.Frames(0.5);
        // rolled is the new quotient; accepting copies it into the remainder, so the entry becomes
        // rolled times the mask plus rolled.
        int rolled = Card(1).lstat[0] / Define.CARD_REFRESH_MASK;
        game.Run("call CardInfoManager OnRefreshAcceptSure");
        Assert.True(game.WaitFor(() => Card(1).lstat[0] == rolled * Define.CARD_REFRESH_MASK + rolled));
        game.Frames(0.5);
        // A second roll turned down: the kept points come back.
        game.Run("call CardInfoManager OnRefreshClick");
        // Any entry whose halves differ shows the second roll arrived; cancelling must put the
        // first entry back to the value the accept left.
        Assert.True(game.WaitFor(() => Card(1).lstat.Any(v => v / Define.CARD_REFRESH_MASK != v % Define.CARD_REFRESH_MASK)));
        game.Run("call CardInfoManager OnRefreshCancelSure");
        Assert.True(game.WaitFor(() => Card(1).lstat[0] == rolled * Define.CARD_REFRESH_MASK + rolled));
        game.Frames(0.5);

        // Card 4 is handed to the plus page by calling its selection callback directly; the plus
        // raises card 1's plus to 1 and removes card 4.
        info.OnSelectSacBack(Card(4));
        game.Run("call CardInfoManager OnPlusClickSure");
        Assert.True(game.WaitFor(() => Card(1).plus == 1 && !CardManager.Ins.ExistCard(4)));
        game.Frames(0.5);

        // Card 5 is the passive-skill sacrifice; the generation reaches 1, card 5 is gone and 5000
        // game coins remain of the 10000 counted after the items were used.
        info.OnPSkillSacSelectReurn(new List<int> { 5 });
        game.Run("call CardInfoManager OnPSkillUpClickSure");
        Assert.True(game.WaitFor(() => Card(1).generation == 1 && !CardManager.Ins.ExistCard(5)));
        Assert.Equal(5000, Coin(CoinDef.GAME));
        // The card's pages show its stats as they now are (glow, plus and level included).
        int total = Card(1).GetCharAttr().TotalAbility.Param[0];
        // Both the train page's from-stat and the full-info panel must show the current total, and
        // item 203 must be spent by now.
        Assert.Equal(total, info.m_train_from_stat[0].Number);
        Assert.Equal(total, info.m_panels[0].GetComponent<CardAllInfo>().m_stat[0].Number);
        Assert.DoesNotContain(ItemManager.Ins.GetItems(), x => x.template == 203);
    }

    [Fact]
    public void WeaponExchangeMovesAWeaponBetweenCards()
    {
        using var game = new GameHost("Hal");
        // The give reply is the new weapon's id as text; the weapon list is fetched so the client
        // knows it.
        int wp = int.Parse(GameHost.Post("test/give", new Dictionary<string, string> { ["user"] = UserProfileManager.Ins.Account, ["weapon"] = "1" }));
        UnityWebRequest.Instance.Post(new QueryWeaponAllRequest());
        game.Frames(1);
        int hp = Card(1).GetCharAttr().TotalAbility.Param[0];
        game.Run("call CardBagManager.ReuseViews[0] OnBtnClick 1\ncall CardBagManager OnFuncEqClick\ncall CardInfoManager.gameObject SetActive true");
        // Equipping the weapon on card 1 puts it in the card's eqs and records card 1 as its user;
        // the first stat rises by exactly 100.
        game.Run("call CardInfoManager OnEquipClick " + wp + "\ncall CardInfoManager OnEquipChangeClick");
        Assert.True(game.WaitFor(() => Card(1).eqs.Length == 1 && WeaponManager.Ins.GetWeapon(wp).m_usecard == 1));
        game.Frames(0.5);
        Assert.Equal(hp + 100, Card(1).GetCharAttr().TotalAbility.Param[0]);

        // On another card it comes off the first one.
        game.Run("call CardBagManager.ReuseViews[0] OnBtnClick 2\ncall CardBagManager OnFuncEqClick");
        game.Run("call CardInfoManager OnEquipClick " + wp + "\ncall CardInfoManager OnEquipChangeClick");
        // The same weapon chosen for card 2 moves: card 2 holds it, card 1 holds none, and the
        // weapon names card 2.
        Assert.True(game.WaitFor(() => Card(2).eqs.Length == 1 && Card(1).eqs.Length == 0 && WeaponManager.Ins.GetWeapon(wp).m_usecard == 2));
    }

    [Fact]
    public void CardSyncAgreesWithTheServersChecksums()
    {
        using var game = new GameHost("Ida");
        var log = new StringWriter();
        var console = Console.Out;
        // Console output goes to a StringWriter so the request and response names written there
        // can be searched; the finally puts the old writer back even when the frames throw.
        Console.SetOut(log);
        try
        {
            // The version check after the first sync asks only for the checksums, which match.
            UnityWebRequest.Instance.Post(new SyncVerRequest());
            game.Frames(2);
        }
        finally { Console.SetOut(console); }
        // The checksum replies appear while neither full-list request does, so the lists were not
        // fetched again; the sync flag is set and three gallery entries stay.
        Assert.Contains("QueryCardCheckSumResponse", log.ToString());
        Assert.Contains("QueryFavCheckSumResponse", log.ToString());
        Assert.DoesNotContain("QueryCardAllRequest", log.ToString());
        Assert.DoesNotContain("QueryFavAllRequest", log.ToString());
        Assert.True(CardManager.Ins.IsSync);
        Assert.Equal(3, CardManager.Ins.GetGallerys().Count);
    }

    [Fact]
    public void SkillUpAboveTheRankWarnsAndSendsNothing()
    {
        using var game = new GameHost("Fay");
        // Fay's card 1 is at rank 0; asking for a skill up shows the warning and leaves the skill
        // level at 0 and the 1000 game coins untouched.
        game.Run("call CardBagManager.ReuseViews[0] OnBtnClick 1\ncall CardBagManager OnFuncSkillUpClick\ncall CardInfoManager OnSkillUpClick");
        game.Frames(1);
        Assert.True(Warned());
        Assert.Equal(0, Card(1).sklv);
        Assert.Equal(1000, Coin(CoinDef.GAME));
    }

    [Fact]
    public void TheServerRefusesTrainingBeyondItsNeeds()
    {
        using var game = new GameHost("Gus");
        // Rank up below the exp cap, exp beyond it, glow on a closed slot: nothing changes.
        UnityWebRequest.Instance.Post(new CardRankUpRequest { ID = 1 });
        UnityWebRequest.Instance.Post(new CardAddexpRequest { ID = 1, Amount = 101 });
        UnityWebRequest.Instance.Post(new CardGlowRequest { ID = 1, index = 0, select = 0 });
        game.Frames(2);
        Assert.Equal(0, Card(1).rank);
        Assert.Equal(0, Card(1).exp);
        Assert.Empty(Card(1).glow);
        Assert.Equal(1000, Coin(CoinDef.GAME));
    }
}
