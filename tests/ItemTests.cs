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

    static void Fetch(GameHost game)
    {
        UnityWebRequest.Instance.Post(new QueryItemAllRequest());
        UnityWebRequest.Instance.Post(new QueryWeaponAllRequest());
        UnityWebRequest.Instance.Post(new QueryEnchantStoneAllRequest());
        game.Frames(2.5);
    }

    static int Have(int a_item) { return ItemManager.Ins.GetItems().Find(x => x.template == a_item).count; }

    static int Coin(CoinDef a_coin) { return UserProfileManager.Ins.GetCoin(a_coin); }

    static bool Warned() { return GameObject.Find("UI Root").transform.Find("Warning_Pannel_Dynamic")?.gameObject.activeSelf == true; }

    [Fact]
    public void ItemBagListsUsesSellsAndExpands()
    {
        using var game = new GameHost("Ivy");
        Give("item", "101", "count", "3");
        Give("item", "201", "count", "2");
        Fetch(game);
        var bag = GameHost.Find<BagManager>();
        Console.WriteLine("DBG parse=" + JsonConverter.ToObject<QueryItemAllResponse>("{\"SVN\":3,\"list\":[{\"template\":101,\"count\":3}]}").list.Count);
        Console.WriteLine("DBG items=" + ItemManager.Ins.GetItems().Count + " sync=" + ItemManager.Ins.IsSync + " active=" + bag.gameObject.activeInHierarchy + " views=" + bag.ReuseViews?.Count + " subs=" + ItemManager.Ins.onQueryItem.Count);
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

        game.Run("call BagManager Expand\ncall WarningBoxLine2 Accept");
        Assert.True(game.WaitFor(() => UserProfileManager.Ins.BagSize == 5));
        Assert.Equal(55, bag.m_cardSize.Number);
        Assert.Equal(5, Coin(CoinDef.SHOP));
    }
}
