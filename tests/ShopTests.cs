/*
 * Drives the shop, VIP tab, sign-in gift and card draw through a running game host. Each test
 * issues UI commands, then waits for the server's answer to change the player's coins, items or
 * cards. Each test starts a new player with 1000 game coins, 10 shop coins (gems), no paid
 * purchase, and only the shop-related screens left on the shared event lists. The helpers capture
 * console output to see which protocols were posted, find the warning box to read its text, and
 * press its yes button by reflection, because Accept is not public.
 */
using System.Reflection;
using FenvaVel;
using UnityEngine;
using Xunit;

// Shop and billing, draw.
public class ShopTests
{
    // A new player; no purchase is marked paid.
    static GameHost NewPlayer()
    {
        // MarkPaid is static, so a mark left by an earlier test would carry over; null clears it.
        ObraRo.MarkPaid(null);
        var game = new GameHost("Shopper");
        // Other screens are taken off the lists these tests change, so a fault of theirs
        // cannot stop the response dispatcher here.
        var call = typeof(EventDelegate).GetField("mCallback", BindingFlags.NonPublic | BindingFlags.Instance);
        // The screens these tests drive keep their handlers, and every other screen's handler is
        // removed.
        var mine = new[] { typeof(ShopManager), typeof(VipManager), typeof(SignManager), typeof(DrawManager) };
        // A delegate's owner is its target, or else the target of its callback read from the
        // private mCallback field. A delegate owned by a Component outside the list is dropped,
        // and one with no Component owner is kept.
        foreach (var list in new[] { ItemManager.Ins.onQueryItem, UserProfileManager.Ins.onSyncParam, CardManager.Ins.onQueryCard })
            list.RemoveAll(d => ((object)d.target ?? ((Delegate)call.GetValue(d))?.Target) is Component c && !mine.Contains(c.GetType()));
        return game;
    }

    // Runs the commands and a second of frames; returns what was printed.
    static string Log(GameHost a_game, string a_lines)
    {
        var was = Console.Out;
        var log = new StringWriter();
        // The writer is synchronized so writes from more than one thread cannot interleave. The
        // old writer comes back in finally even if a command throws.
        Console.SetOut(TextWriter.Synchronized(log));
        try { a_game.Run(a_lines); a_game.Frames(1); }
        finally { Console.SetOut(was); }
        return log.ToString();
    }

    // The protocols the client posted while the commands ran.
    static string Posts(GameHost a_game, string a_lines)
    {
        // Keeps only lines starting "Post ", cuts those five characters and joins the protocol
        // names with spaces. An empty string means nothing was posted.
        return string.Join(" ", Log(a_game, a_lines).Split('\n').Where(l => l.StartsWith("Post ")).Select(l => l.Substring(5).Trim()));
    }

    /// <summary>
    /// Looked up on every use, so it gives the current warning box, or null if none is found.
    /// </summary>
    static WarningBoxLine2 Box { get { return GameHost.Find<WarningBoxLine2>(); } }

    // The message box's yes button.
    static void Yes() { typeof(MessageBox).GetMethod("Accept", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Box, null); }

    static int Coin(CoinDef a_coin) { return UserProfileManager.Ins.GetCoin(a_coin); }

    [Fact]
    public void BuyingByCoinWithACountDeductsAndDelivers()
    {
        using var game = NewPlayer();
        // One press of add makes the count 2. At 50 game coins each the total reads 100, and
        // accepting takes 1000 down to 900 and delivers two of item 105.
        game.Run("call ShopManager OnBuy 4\ncall ShopCountChoiceWindows OnAdd");
        Assert.Equal("100", GameHost.Find<ShopCountChoiceWindows>().Total.text);
        game.Run("call ShopCountChoiceWindows OnAccept");
        Assert.True(game.WaitFor(() => ItemManager.Ins.GetItemAmount(105) == 2 && Coin(CoinDef.GAME) == 900));
        Assert.Equal(900, GameHost.Find<ShopManager>().m_gamecoinNumber.Number);
        // The purchase is also recorded in the per-row daily count.
        Assert.Equal(2, TempDataManager.Ins.m_shopcounts.Single(c => c.templateid == 4).count);
        Assert.Equal("Bought.", Box.LineText1);
    }

    [Fact]
    public void TheDailyLimitStopsTheBuyBeforeItIsSent()
    {
        using var game = NewPlayer();
        // Max picks the most the daily limit allows, which is 3 for row 4 when nothing was bought
        // before.
        game.Run("call ShopManager OnBuy 4\ncall ShopCountChoiceWindows OnMax");
        Assert.Equal(3, GameHost.Find<ShopCountChoiceWindows>().m_count);
        game.Run("call ShopCountChoiceWindows OnAccept");
        Assert.True(game.WaitFor(() => ItemManager.Ins.GetItemAmount(105) == 3));
        // After all 3 are bought, another buy is refused on the client: nothing is posted and the
        // box shows the limit message.
        Assert.Equal("", Posts(game, "call ShopManager OnBuy 4"));
        Assert.Equal("No more of this today.", Box.LineText1);
    }

    [Fact]
    public void AFullTargetShowsItsWarningAndSendsNothing()
    {
        using var game = NewPlayer();
        // A new player's stamina is full, so stamina cannot be bought.
        Assert.Equal("", Posts(game, "call ShopManager OnBuy 1\ncall ShopCountChoiceWindows OnAccept"));
        Assert.Equal("You cannot hold more of this.", Box.LineText1);
        // No coins were spent.
        Assert.Equal(1000, Coin(CoinDef.GAME));
    }

    [Fact]
    public void TheSecretStockRefreshesFreeThreeTimesThenCostsGems()
    {
        using var game = NewPlayer();
        // A new player's secret stock has two entries, and view 1 lists both.
        Assert.Equal(2, TempDataManager.Ins.m_secretUnit.Count);
        var shop = GameHost.Find<ShopManager>();
        Assert.Equal(2, shop.ReuseViews[1].Count);
        // The countdown reads just under 10800 seconds (three hours); the range allows for time
        // passed since login.
        Assert.InRange(shop.m_updateTime.m_totalSecond, 10700, 10800);
        // The first three refreshes are free. Each one asks, is confirmed, and raises the refresh
        // count by one.
        for (int i = 1; i <= 3; i++)
        {
            game.Run("call ShopManager OnRefreshSecret");
            Assert.Equal("Refresh the secret stock for free?", Box.LineText1);
            Yes();
            Assert.True(game.WaitFor(() => TempDataManager.Ins.m_secret_refresh_count == i));
        }
        // A refresh replaces the stock but keeps its size at two.
        Assert.Equal(2, TempDataManager.Ins.m_secretUnit.Count);
        // Ten gems and no refresh ticket: the fourth is refused here.
        Assert.Equal("", Posts(game, "call ShopManager OnRefreshSecret"));
        Assert.Equal("Not enough gems to refresh.", Box.LineText1);
    }

    [Fact]
    public void OnlySecretStockSells()
    {
        using var game = NewPlayer();
        // Picks a row among 2, 5 and 7 that is not in the current secret stock, so the deal must
        // be refused.
        int row = new[] { 2, 5, 7 }.First(id => !TempDataManager.Ins.m_secretUnit.Contains(id));
        // The server answers success false and nothing changes: coins stay at 1000 and no daily
        // count is recorded.
        Assert.Contains("{\"success\":false}", Log(game, "call ShopManager DealTarget " + row + " 1"));
        Assert.Equal(1000, Coin(CoinDef.GAME));
        Assert.Empty(TempDataManager.Ins.m_shopcounts);
    }

    [Fact]
    public void TheVipTabShowsTheLevelsAndBuysOneByVipRight()
    {
        using var game = NewPlayer();
        // Tab 3 is the VIP tab. Stepping back stops at VIP 1, where the left arrow is disabled.
        game.Run("call ShopManager Tab 3\ncall VipManager OnPre");
        var shop = GameHost.Find<ShopManager>();
        Assert.True(shop.Views[3].activeSelf && shop.m_subObjs[3].activeSelf && !shop.Views[0].activeSelf);
        var vip = GameHost.Find<VipManager>();
        Assert.Equal(1, vip.m_showVip[0].Number);
        Assert.False(vip.m_leftRight[0].isEnabled);
        // A new player has paid nothing, so 100 more is needed for VIP 1.
        Assert.Equal("Pay 100 more for VIP 1", vip.m_promotInfo.text);
        // Row 6 is bought through the VIP right: once confirmed, item 106 arrives and 500 game
        // coins are taken.
        game.Run("call ShopManager OnBuy 6\ncall ShopManager VipBuy");
        game.Frames(0.5);
        Assert.Equal("Buy with your VIP right?", Box.LineText1);
        Yes();
        Assert.True(game.WaitFor(() => ItemManager.Ins.GetItemAmount(106) == 1));
        Assert.Equal(500, Coin(CoinDef.GAME));
    }

    [Fact]
    public void APaidItemGoesToBillingWhichAnswersUnpaidAndDeliversNothing()
    {
        using var game = NewPlayer();
        // Row 3 is a paid item, so the buy posts only a billing order request.
        Assert.Equal("BillingOrderRequest", Posts(game, "call ShopManager OnBuy 3"));
        // The server's unpaid answer shows as E017. No order id is kept, and the shop coins stay
        // at 10.
        Assert.True(game.WaitFor(() => Box?.TitleText == "E017"));
        Assert.False(PlayerPrefs.HasKey("BillingOrderID"));
        Assert.Equal(10, Coin(CoinDef.SHOP));
    }

    [Fact]
    public void APurchaseMarkedPaidStillNeedsTheStoreAndTheServersCheck()
    {
        using var game = NewPlayer();
        // Even when marked paid, the purchase fails here because the store is unavailable, so the
        // order stays open.
        ObraRo.MarkPaid("paid-by-test");
        game.Run("call ShopManager OnBuy 3");
        Assert.True(game.WaitFor(() => Box?.LineText1 == "The store is not available."));
        // The open order is checked again: the server's purchase check finds it unpaid.
        game.Run("call ShopManager OnEnterPanel");
        Assert.Equal("An earlier purchase is not finished. Check it now?", Box.LineText1);
        Yes();
        Assert.True(game.WaitFor(() => Box?.LineText1 == "The purchase was not paid; nothing was delivered."));
        // After the server's check, the stored order id is cleared and nothing is delivered.
        Assert.False(PlayerPrefs.HasKey("BillingOrderID"));
        Assert.Equal(10, Coin(CoinDef.SHOP));
        // Cleared again so later tests start unpaid.
        ObraRo.MarkPaid(null);
    }

    [Fact]
    public void TheSignInGiftIsTakenOnce()
    {
        using var game = NewPlayer();
        // The Month tab, then gift 0: 500 game coins arrive (1000 to 1500) and the month's take
        // count becomes 1.
        game.Run("call SignManager OnBtnClick Month\ncall SignManager OnTakeClick 0");
        Assert.True(game.WaitFor(() => Coin(CoinDef.GAME) == 1500 && TempDataManager.Ins.m_sign.monthTake == 1));
        Assert.Equal("You took the sign-in gift.", Box.LineText1);
        // A second take of the same gift is refused, and coins stay at 1500.
        game.Run("call SignManager OnTakeClick 0");
        Assert.True(game.WaitFor(() => Box?.LineText1 == "This gift cannot be taken."));
        Assert.Equal(1500, Coin(CoinDef.GAME));
    }

    [Fact]
    public void DrawingOneTakesCoinsAndTheCardArrivesAndShows()
    {
        using var game = NewPlayer();
        // A single draw costs 5 gems: shop coins go from 10 to 5, and the new player's three cards
        // become four.
        game.Run("call DrawManager CoinDraw\ncall DrawManager SetDrawOne");
        Assert.Equal("Draw one card for 5 gems?", Box.LineText1);
        Yes();
        var anim = GameHost.Find<DrawAnimatorTrigger>().m_anim;
        Assert.Equal((int)DrawAnimatorTrigger.UIPage.DRAWONEMSG, anim.GetInteger("UIPage"));
        Assert.True(game.WaitFor(() => CardManager.Ins.GetCards().Count == 4));
        // The drawn card is last in the list, and its icon is what the first result slot shows.
        var card = CardManager.Ins.GetCards()[3];
        var draw = GameHost.Find<DrawManager>();
        Assert.Equal(5, Coin(CoinDef.SHOP));
        Assert.True(game.WaitFor(() => draw.m_haveCoin.Number == 5));
        Assert.True(game.WaitFor(() => draw.m_icons[0].GetComponent<UISprite>().spriteName == card.GetPlayerTemplate().m_iconImage.ToString()));
        game.Run("call DrawManager NextEffectProcess");
        Assert.Equal(22, anim.GetInteger("EffectProcess"));
    }

    [Fact]
    public void DrawingTenNeedsNineDrawsOfCoins()
    {
        using var game = NewPlayer();
        // With 10 gems, a ten-card draw is refused on the client and nothing is posted.
        Assert.Equal("", Posts(game, "call DrawManager CoinDraw\ncall DrawManager SetDrawTen"));
        Assert.Equal("Not enough gems to draw.", Box.LineText1);
        // Gives one of item 109 through a test-only route. Using it adds 50 gems, taking 10 to 60.
        GameHost.Post("test/give", new Dictionary<string, string> { ["user"] = UserProfileManager.Ins.Account, ["item"] = "109", ["count"] = "1" });
        // The gem pack is used from the bag.
        typeof(BagManager).GetField("m_curUseItem", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(GameHost.Find<BagManager>(), 109);
        // OnUseSure uses whatever item m_curUseItem holds.
        game.Run("call BagManager OnUseSure");
        Assert.True(game.WaitFor(() => Coin(CoinDef.SHOP) == 60));
        // Ten cards cost 45 gems (60 down to 15), which is nine single draws' worth, and they join
        // the three cards for 13.
        game.Run("call DrawManager SetDrawTen");
        Yes();
        Assert.True(game.WaitFor(() => CardManager.Ins.GetCards().Count == 13));
        Assert.Equal(15, Coin(CoinDef.SHOP));
    }
}
