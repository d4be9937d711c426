/*
 * Exercises the item and weapon bags: a test puts items, weapons or stones in the player's server
 * record, Fetch loads the three lists into the client, then typed commands play the bag buttons
 * and the asserts read coins, counts and saved files. Give's reply is the new weapon's or stone's
 * id, which later commands take as their argument. Yes confirms the message box the last command
 * opened and asserts one is open, so it must follow a command that asks. Each test opens a new
 * GameHost under its own nickname, so records never carry over.
 */
using UnityEngine;
using Xunit;

// Item bag; weapons and enchant stones.
public class ItemTests
{
    // A test's own call putting items (item, count), a weapon (weapon) or a stone (stone, value) in
    // this player's record; then the lists are fetched as the version sync would.
    static string Give(params string[] kv)
    {
        // Arguments are read as key, value pairs after the account: Give("item", "101", "count",
        // "3") sends user, item=101 and count=3. A repeated key keeps its last value.
        var form = new Dictionary<string, string> { ["user"] = UserProfileManager.Ins.Account };
        for (int i = 0; i < kv.Length; i += 2) form[kv[i]] = kv[i + 1];
        // The reply body is returned as text; callers parse it as the id of a given weapon or
        // stone.
        return GameHost.Post("test/give", form);
    }

    static void Fetch(GameHost game)
    {
        // All three lists are requested together and two and a half seconds of frames let every
        // reply land; nothing checks that they did.
        UnityWebRequest.Instance.Post(new QueryItemAllRequest());
        UnityWebRequest.Instance.Post(new QueryWeaponAllRequest());
        UnityWebRequest.Instance.Post(new QueryEnchantStoneAllRequest());
        game.Frames(2.5);
    }

    /// <summary>
    /// Only for items the bag holds: Find returns null for an absent template and reading count
    /// then throws, so absence is checked with DoesNotContain instead.
    /// </summary>
    static int Have(int a_item) { return ItemManager.Ins.GetItems().Find(x => x.template == a_item).count; }

    static int Coin(CoinDef a_coin) { return UserProfileManager.Ins.GetCoin(a_coin); }

    /// <summary>
    /// Reads a file the client saved in this host's data folder through the same ProtectedFile
    /// loader, to check what was written to disk and not only what is in memory.
    /// </summary>
    static T Saved<T>(GameHost game, string a_file)
    {
        var f = new ProtectedFile();
        return (T)f.DeserializeObject(f.LoadXML(Path.Combine(game.Data, a_file)), typeof(T));
    }

    /// <summary>
    /// Null when the panel is absent, so Warned is false then.
    /// </summary>
    static MessageBox Box() { return GameObject.Find("UI Root").transform.Find("Warning_Pannel_Dynamic")?.GetComponent<MessageBox>(); }

    static bool Warned() { return Box()?.gameObject.activeSelf == true; }

    // A tap on the shown message box's yes button.
    static void Yes(GameHost game)
    {
        Assert.True(Warned());
        // The accept button's onClick delegates run as a tap would run them, then a short pause
        // lets the request go out.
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
        // Item 101 lists on tab 0 and item 201 on tab 1, one entry each whatever the count.
        Assert.Equal(1, bag.ReuseViews[0].Count);
        Assert.Equal(1, bag.ReuseViews[1].Count);

        int ap = Coin(CoinDef.AP), gold = Coin(CoinDef.GAME);
        // One use of the first entry with one OnAdd press leaves 1 of the 3 items and adds 20 AP.
        game.Run("call BagManager OnUse 0\ncall BagCountChoiceWindows OnAdd\ncall BagCountChoiceWindows OnAccept");
        Assert.True(game.WaitFor(() => Have(101) == 1));
        Assert.True(game.WaitFor(() => Coin(CoinDef.AP) == ap + 20));

        // On tab 1 the item is marked for sale; the sale brings 20 game coins, removes item 201
        // and empties the tab's view.
        game.Run("call BagManager Tab 1\ncall BagManager Sell\ncall BagManager.ReuseViews[1] OnSell 1 true 20\ncall BagManager OnSell");
        Assert.True(game.WaitFor(() => Coin(CoinDef.GAME) == gold + 20));
        Assert.DoesNotContain(ItemManager.Ins.GetItems(), x => x.template == 201);
        Assert.Equal(0, bag.ReuseViews[1].Count);

        game.Run("call BagManager Expand");
        Yes(game);
        // The expansion raises BagSize to 5, shows 55 on the label and leaves 5 shop coins; the
        // saved item file then holds item 101 alone, without the sold 201.
        Assert.True(game.WaitFor(() => UserProfileManager.Ins.BagSize == 5));
        Assert.Equal(55, bag.m_cardSize.Number);
        Assert.Equal(5, Coin(CoinDef.SHOP));
        Assert.Equal(new[] { 101 }, Saved<ItemData>(game, "ItemData.dat").m_items.Select(x => x.template));
    }

    [Fact]
    public void BoxWithoutItsKeyWarnsAndSendsNothing()
    {
        using var game = new GameHost("Jo");
        Give("item", "102");
        Fetch(game);
        // The box is used with no key in the bag, and a warning shows.
        game.Run("call BagManager OnUse 0");
        Assert.True(Warned());
        game.Frames(1);
        // Fetching again reads the server's record, so the box still being there shows no use was
        // sent.
        Fetch(game);
        Assert.Equal(1, Have(102));
    }

    [Fact]
    public void BoxWithItsKeyGivesItsGift()
    {
        using var game = new GameHost("Kim");
        Give("item", "102");
        Give("item", "103", "count", "2");
        Fetch(game);
        // With two keys the yes opens the box: it gives one 201 and two 101, and takes one key and
        // the box itself.
        game.Run("call BagManager OnUse 0");
        Yes(game);
        Assert.True(game.WaitFor(() => Have(201) == 1));
        Assert.Equal(2, Have(101));
        Assert.Equal(1, Have(103));
        Assert.DoesNotContain(ItemManager.Ins.GetItems(), x => x.template == 102);
    }

    [Fact]
    public void PiecesBecomeACardAndAWeapon()
    {
        using var game = new GameHost("Lu");
        Give("item", "501", "count", "10");
        Give("item", "502", "count", "6");
        Fetch(game);
        int cards = CardManager.Ins.GetCards().Count;
        // The first use turns ten pieces into a card of template 1, so two cards of that template
        // exist.
        game.Run("call BagManager OnUse 0");
        Yes(game);
        Assert.True(game.WaitFor(() => CardManager.Ins.GetCards().Count == cards + 1));
        Assert.Equal(2, CardManager.Ins.GetCards().Count(k => k.template == 1));
        // With the first pieces spent, position 0 now holds item 502; its use makes one weapon of
        // template 1 and drops the count from 6 to 1.
        game.Run("call BagManager OnUse 0");
        Yes(game);
        Assert.True(game.WaitFor(() => WeaponManager.Ins.GetWeaponList().Count == 1));
        Assert.Equal(1, WeaponManager.Ins.GetWeaponList()[0].m_template);
        Assert.Equal(1, Have(502));
    }

    [Fact]
    public void FreeStonesAreListedAndSold()
    {
        using var game = new GameHost("Mo");
        Give("stone", "1", "value", "12");
        Fetch(game);
        var bag = GameHost.Find<BagManager>();
        // After OnEnter the stone is the one entry of view 0; selling it brings 100 game coins and
        // empties the stone list.
        game.Run("call BagManager OnEnter");
        Assert.Equal(1, bag.ReuseViews[0].Count);
        int gold = Coin(CoinDef.GAME);
        game.Run("call BagManager Sell\ncall BagManager.ReuseViews[0] OnSell 0 true 100\ncall BagManager OnSell");
        Assert.True(game.WaitFor(() => Coin(CoinDef.GAME) == gold + 100));
        Assert.Empty(EnchantStoneManager.Ins.GetEnchantStoneList());
    }

    static List<Weapon> Weapons { get { return WeaponManager.Ins.GetWeaponList(); } }

    static Weapon Weapon(int a_id) { return WeaponManager.Ins.GetWeapon(a_id); }

    [Fact]
    public void WeaponBagListsRegistersSellsAndExpands()
    {
        using var game = new GameHost("Ned");
        Give("weapon", "1");
        int two = int.Parse(Give("weapon", "2"));
        Fetch(game);
        var bag = GameHost.Find<WeaponBagManager>();
        // The weapons arrive over frames, hence the wait for two entries; CreateNewWeapon then
        // adds a third.
        Assert.True(game.WaitFor(() => bag.ReuseViews[0].Count == 2));

        game.Run("call WeaponBagManager CreateNewWeapon");
        Assert.True(game.WaitFor(() => bag.ReuseViews[0].Count == 3));

        int gold = Coin(CoinDef.GAME);
        // Marking weapon two for sale shows 200 as the price; after the yes the gold rises by that
        // amount, the view is back to two and the weapon is gone from the manager.
        game.Run("call WeaponBagManager.ReuseViews[0] OnSell " + two + " true\ncall WeaponBagManager OnSell");
        Assert.Equal(200, bag.m_curSellPrice.Number);
        Yes(game);
        Assert.True(game.WaitFor(() => Coin(CoinDef.GAME) == gold + 200));
        Assert.True(game.WaitFor(() => bag.ReuseViews[0].Count == 2));
        Assert.Null(Weapon(two));

        // The expansion shows 55 on the size label, and the saved weapon file holds the two
        // weapons still owned.
        game.Run("call WeaponBagManager Expand");
        Yes(game);
        Assert.True(game.WaitFor(() => bag.m_weaponSize.Number == 55));
        Assert.Equal(2, Saved<WeaponData>(game, "WeaponData.dat").m_weapons.Count);
    }

    [Fact]
    public void CutGivesIronByStarAndStrongStonesBySharkTime()
    {
        using var game = new GameHost("Oz");
        int one = int.Parse(Give("weapon", "1")), two = int.Parse(Give("weapon", "2"));
        Give("item", "301", "count", "6");
        Fetch(game);
        var bag = GameHost.Find<WeaponBagManager>();
        // Weapon one is picked for strengthening and six stones of item 301 are added, which bring
        // its shark time to 60.
        game.Run("call WeaponBagManager.ReuseViews[0] OnBtnClick " + one + "\ncall WeaponBagManager CheckToStrong\ncall WeaponBagManager CheckToStrongStone");
        for (int i = 0; i < 6; i++) game.Run("call WeaponBagManager AddStone 0");
        game.Run("call WeaponBagManager SetSelectStrongStone\ncall WeaponBagManager CheckStrong");
        Yes(game);
        Assert.True(game.WaitFor(() => Weapon(one).m_sharktime == 60));
        // 1.2 seconds let the strengthen step settle before the bag switches to selling.
        game.Frames(1.2);

        game.Run("call WeaponBagManager Sell");
        // Both weapons are marked for the cut; the labels then show 3 iron and 3 strong stones to
        // come back.
        game.Run("call WeaponBagManager OnWeaponClick " + one + " WeaponBagManager.m_showlist[0]\ncall WeaponBagManager OnWeaponClick " + two + " WeaponBagManager.m_showlist[1]");
        Assert.Equal(3, bag.m_ironCount.Number);
        Assert.Equal(3, bag.m_sharkStoneCount.Number);
        game.Run("call WeaponBagManager CheckCut");
        Yes(game);
        // The cut pays 3 iron coins, returns 3 stones of item 301 (all 6 were spent strengthening)
        // and removes both weapons.
        Assert.True(game.WaitFor(() => Coin(CoinDef.Iron) == 3));
        Assert.True(game.WaitFor(() => Have(301) == 3));
        Assert.True(game.WaitFor(() => Weapons.Count == 0));
    }

    [Fact]
    public void StrengthenFillsSharkTimeThenEvolve()
    {
        using var game = new GameHost("Pia");
        int id = int.Parse(Give("weapon", "1"));
        Give("item", "301", "count", "12");
        Fetch(game);
        var bag = GameHost.Find<WeaponBagManager>();
        int gold = Coin(CoinDef.GAME);
        game.Run("call WeaponBagManager.ReuseViews[0] OnBtnClick " + id + "\ncall WeaponBagManager CheckToStrong\ncall WeaponBagManager CheckToStrongStone");
        // Ten stones fill the selection to 100; an eleventh only warns.
        for (int i = 0; i < 10; i++) game.Run("call WeaponBagManager AddStone 0");
        Assert.Equal(100, bag.m_totalStoneInSelect.Number);
        game.Run("call WeaponBagManager AddStone 0");
        Assert.True(Warned());
        game.Run("call WeaponBagManager SetSelectStrongStone\ncall WeaponBagManager CheckStrong");
        Yes(game);
        // Strengthening sets shark time to 100, leaves 2 of the 12 stones and costs 50 game coins.
        Assert.True(game.WaitFor(() => Weapon(id).m_sharktime == 100));
        Assert.Equal(2, Have(301));
        Assert.True(game.WaitFor(() => Coin(CoinDef.GAME) == gold - 50));

        game.Frames(1.2);
        // At full shark time the evolve button is on; the evolve sets evolvetime to 1, resets
        // shark time to 0, uses up the last two stones and costs 500 more, 550 in all.
        game.Run("call WeaponBagManager CheckEvolveBtn");
        Assert.True(bag.m_evolveBtn.isEnabled);
        game.Run("call WeaponBagManager check_evolve");
        Yes(game);
        Assert.True(game.WaitFor(() => Weapon(id).m_evolvetime == 1));
        Assert.Equal(0, Weapon(id).m_sharktime);
        Assert.DoesNotContain(ItemManager.Ins.GetItems(), x => x.template == 301);
        Assert.True(game.WaitFor(() => Coin(CoinDef.GAME) == gold - 550));
    }

    // The check after the yes: a full weapon whose evolve items were all spent on strengthening
    // shows the evolve warning (the yes's own box closes first), and nothing is sent.
    [Fact]
    public void EvolveWithoutItsItemsWarnsAfterTheYes()
    {
        using var game = new GameHost("Ole");
        int id = int.Parse(Give("weapon", "1"));
        Give("item", "301", "count", "10");
        Fetch(game);
        game.Run("call WeaponBagManager.ReuseViews[0] OnBtnClick " + id + "\ncall WeaponBagManager CheckToStrong\ncall WeaponBagManager CheckToStrongStone");
        for (int i = 0; i < 10; i++) game.Run("call WeaponBagManager AddStone 0");
        game.Run("call WeaponBagManager SetSelectStrongStone\ncall WeaponBagManager CheckStrong");
        Yes(game);
        // The wait needs both full shark time and no 301 left, the state this test sets up.
        Assert.True(game.WaitFor(() => Weapon(id).m_sharktime == 100 && ItemManager.Ins.GetItemAmount(301) == 0));
        game.Frames(1.2);
        // The evolve button is still on, so the check that stops the evolve runs only after the
        // yes.
        game.Run("call WeaponBagManager CheckEvolveBtn\ncall WeaponBagManager check_evolve");
        Assert.True(GameHost.Find<WeaponBagManager>().m_evolveBtn.isEnabled);
        Yes(game);
        Assert.True(Warned(), "evolve warning shown");
        game.Frames(1);
        // A second later evolvetime is still 0, showing no evolve was sent.
        Assert.Equal(0, Weapon(id).m_evolvetime);
    }

    [Fact]
    public void EnchantNeedsASlotThenSetsTheStone()
    {
        using var game = new GameHost("Quin");
        int id = int.Parse(Give("weapon", "2")), stone = int.Parse(Give("stone", "1", "value", "12"));
        Fetch(game);
        int hp = Weapon(id).HP, gold = Coin(CoinDef.GAME);
        // With no slot chosen, clicking the stone warns and slot 0 stays at -1.
        game.Run("call WeaponBagManager.ReuseViews[0] OnBtnClick " + id + "\ncall WeaponBagManager ShowWeaponInEnchant");
        game.Run("call EnchantStoneBoardManager clickStone " + stone);
        Assert.True(Warned());
        game.Frames(1);
        Assert.Equal(-1, Weapon(id).slot_id[0]);

        // Choosing slot 0 shows a cost of 100; after the yes the stone sits in it, the stone
        // records the weapon, the weapon's HP rises by the stone's value of 12 and 100 game coins
        // are spent.
        game.Run("call WeaponBagManager ClickSlot WeaponBagManager.m_slotList[0]");
        Assert.Equal(100, GameHost.Find<WeaponBagManager>().m_moneyCostEnchant.Number);
        game.Run("call EnchantStoneBoardManager clickStone " + stone);
        Yes(game);
        Assert.True(game.WaitFor(() => Weapon(id).slot_id[0] == stone));
        Assert.Equal(id, EnchantStoneManager.Ins.GetEnchantStone(stone).m_weapon);
        Assert.Equal(hp + 12, Weapon(id).HP);
        Assert.True(game.WaitFor(() => Coin(CoinDef.GAME) == gold - 100));
    }

    // The version sync with nothing new asks for the checksums; the server's match the client's
    // own, so no list is fetched again (a fetch would replace the list objects).
    [Fact]
    public void ChecksumsMatchTheClientsOwn()
    {
        using var game = new GameHost("Rex");
        Give("weapon", "2");
        Give("stone", "1", "value", "7", "count", "2");
        Give("item", "101", "count", "2");
        Fetch(game);
        // References to the three list objects are kept so Assert.Same can tell later whether a
        // fetch replaced them.
        var weapons = WeaponManager.Ins.m_data.m_weapons;
        var stones = EnchantStoneManager.Ins.m_data.m_enchantstones;
        var items = ItemManager.Ins.m_data.m_items;
        // Each manager's private bCheckSum is set false by reflection, then HandleVerSync is given
        // the SVN the client already holds.
        foreach (object m in new object[] { WeaponManager.Ins, EnchantStoneManager.Ins, ItemManager.Ins })
            m.GetType().GetField("bCheckSum", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(m, false);
        WeaponManager.Ins.HandleVerSync(WeaponManager.Ins.m_data.SVN);
        EnchantStoneManager.Ins.HandleVerSync(EnchantStoneManager.Ins.m_data.SVN);
        ItemManager.Ins.HandleVerSync(ItemManager.Ins.m_data.SVN);
        game.Frames(2);
        Assert.Same(weapons, WeaponManager.Ins.m_data.m_weapons);
        Assert.Same(stones, EnchantStoneManager.Ins.m_data.m_enchantstones);
        Assert.Same(items, ItemManager.Ins.m_data.m_items);
        // The kept lists still hold the given data: one weapon and a stone entry with count 2.
        Assert.Single(weapons);
        Assert.Equal(2, stones[0].m_count);
    }
}
