using UnityEngine;
using Xunit;

// J5: item bag; J6: weapons and enchant stones.
public class ItemTests
{
    // A test's own call putting items (item, count), a weapon (weapon) or a stone (stone, value) in
    // this player's record; then the lists are fetched as the version sync would.
    static string Give(params string[] kv)
    {
        var form = new Dictionary<string, string> { ["user"] = UserProfileManager.Ins.Account };
        for (int i = 0; i < kv.Length; i += 2) form[kv[i]] = kv[i + 1];
        return GameHost.Post("test/give", form);
    }

    // Other jobs' screens listening to these lists are taken off them, so a fault of theirs cannot
    // stop the response dispatcher in these tests.
    static void Fetch(GameHost game)
    {
        var call = typeof(EventDelegate).GetField("mCallback", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var mine = new[] { typeof(BagManager), typeof(WeaponBagManager), typeof(EnchantStoneBoardManager), typeof(MainUIManager) };
        foreach (var list in new[] { ItemManager.Ins.onQueryItem, UserProfileManager.Ins.onSyncParam, WeaponManager.Ins.onQueryWeapon, EnchantStoneManager.Ins.onQueryEnchantStone, CardManager.Ins.onQueryCard })
            list.RemoveAll(d => ((object)d.target ?? ((Delegate)call.GetValue(d))?.Target) is Component c && !mine.Contains(c.GetType()));
        UnityWebRequest.Instance.Post(new QueryItemAllRequest());
        UnityWebRequest.Instance.Post(new QueryWeaponAllRequest());
        UnityWebRequest.Instance.Post(new QueryEnchantStoneAllRequest());
        game.Frames(2.5);
    }

    static int Have(int a_item) { return ItemManager.Ins.GetItems().Find(x => x.template == a_item).count; }

    static int Coin(CoinDef a_coin) { return UserProfileManager.Ins.GetCoin(a_coin); }

    static MessageBox Box() { return GameObject.Find("UI Root").transform.Find("Warning_Pannel_Dynamic")?.GetComponent<MessageBox>(); }

    static bool Warned() { return Box()?.gameObject.activeSelf == true; }

    // A tap on the shown message box's yes button.
    static void Yes(GameHost game)
    {
        Assert.True(Warned());
        EventDelegate.Execute(Box().m_accept.GetComponent<UIButton>().onClick);
        game.Frames(0.3);
    }

    [Fact]
    public void ItemBagListsUsesSellsAndExpands()
    {
        using var game = new GameHost("Ivy");
        Give("item", "101", "count", "3");
        Give("item", "201", "count", "2");
        Fetch(game);
        var bag = GameHost.Find<BagManager>();
        Assert.Equal(1, bag.ReuseViews[0].Count);
        Assert.Equal(1, bag.ReuseViews[1].Count);

        int ap = Coin(CoinDef.AP), gold = Coin(CoinDef.GAME);
        game.Run("call BagManager OnUse 0\ncall BagCountChoiceWindows OnAdd\ncall BagCountChoiceWindows OnAccept");
        Assert.True(game.WaitFor(() => Have(101) == 1));
        Assert.True(game.WaitFor(() => Coin(CoinDef.AP) == ap + 20));

        game.Run("call BagManager Sell\ncall BagManager.ReuseViews[1] OnSell 1 true 20\ncall BagManager OnSell");
        Assert.True(game.WaitFor(() => Coin(CoinDef.GAME) == gold + 20));
        Assert.DoesNotContain(ItemManager.Ins.GetItems(), x => x.template == 201);
        Assert.Equal(0, bag.ReuseViews[1].Count);

        game.Run("call BagManager Expand");
        Yes(game);
        Assert.True(game.WaitFor(() => UserProfileManager.Ins.BagSize == 5));
        Assert.Equal(55, bag.m_cardSize.Number);
        Assert.Equal(5, Coin(CoinDef.SHOP));
    }
}
