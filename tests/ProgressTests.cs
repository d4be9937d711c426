/*
 * Exercises missions, achievements, gallery affection, the garden and fusion rooms against the
 * game server, each test on a new player from NewPlayer, which clears WebResponseDispatcher's
 * private statics by reflection and picks a fresh sign-in name before building the GameHost. Give
 * and TestCall change the player's record on the server directly and then ask the client to catch
 * up, Box and TapAccept read and confirm the shared warning panel, and Unit and Fav look up a
 * mission row or a gallery entry. Server answers arrive later, so results are checked with WaitFor
 * rather than right after a call.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using UnityEngine;
using Xunit;

// Missions and achievements, gallery and affection, garden, fusion rooms.
public class ProgressTests
{
    /// <summary>
    /// The counts below follow from this worth: one flower gives 10, four more reach 50, and of 41
    /// flowers 40 fill affection to 400 with one left over.
    /// </summary>
    const int FLOWER = 105; // a FAV item worth 10 affection

    // A new player of its own (the platform signs each test in under a new name), in a new session:
    // the response dispatcher's statics start over, as in a new process.
    static GameHost NewPlayer(string a_nick)
    {
        // The three fields are private statics, so GetField needs NonPublic and Static and
        // SetValue takes a null target; a misspelt name makes GetField return null and the call
        // after it throw.
        const BindingFlags S = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(WebResponseDispatcher).GetField("beginProcessing", S).SetValue(null, false);
        ((IDictionary)typeof(WebResponseDispatcher).GetField("responseCallbacks", S).GetValue(null)).Clear();
        ((IList)typeof(WebResponseDispatcher).GetField("responses", S).GetValue(null)).Clear();
        // The N format gives 32 hex digits without hyphens; the first 8 follow the prefix, so each
        // test signs in under its own name.
        FenvaVel.ObraRo.SignInName = "prog-" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
        // A null nickname takes the parameterless GameHost constructor, as the achievement test
        // does.
        return a_nick == null ? new GameHost() : new GameHost(a_nick);
    }

    static void Give(int a_item, int a_count)
    {
        // The give endpoint answers with the text ok; item and count are sent as strings made by
        // concatenation.
        Assert.Equal("ok", GameHost.Post("test/give", new Dictionary<string, string> { ["user"] = ObraRoManager.Ins.user_id, ["item"] = a_item + "", ["count"] = a_count + "" }));
        // The grant happens on the server only; QueryItem asks for this item's amount so
        // ItemManager updates, and callers WaitFor that amount because the answer comes later.
        ItemManager.Ins.QueryItem(a_item);
    }

    // The shared warning box, when showing.
    static MessageBox Box()
    {
        // GameObject.Find only finds active objects, so UI Root must be active; Transform.Find
        // finds the panel even while it is hidden, and the activeSelf check turns a hidden panel
        // into null.
        var box = GameObject.Find("UI Root").transform.Find("Warning_Pannel_Dynamic");
        return box != null && box.gameObject.activeSelf ? box.GetComponent<MessageBox>() : null;
    }

    /// <summary>
    /// Runs every delegate on the accept button's onClick list, as a tap would; the box must be
    /// showing, since Box returns null otherwise and this line throws.
    /// </summary>
    static void TapAccept() { EventDelegate.Execute(Box().m_accept.GetComponent<UIButton>().onClick); }

    static MissionUnit Unit(int a_tab, int a_template)
    {
        // The row's template is a private field read by reflection; the is pattern also skips rows
        // whose template is null, and First throws when no active row on that tab has the ID.
        return GameHost.Find<MissionUIManager>().ReuseViews[a_tab].m_items.Select(o => o.GetComponent<MissionUnit>())
            .First(u => u.gameObject.activeSelf && (MissionTemplate)typeof(MissionUnit).GetField("template", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(u) is MissionTemplate t && t.ID == a_template);
    }

    /// <summary>
    /// Type 0 entries are the ones the affection tab lists, as the ApplyFaith check below shows;
    /// Find returns null when the player has no such entry.
    /// </summary>
    static GalleryPacket Fav(int a_template) { return CardManager.Ins.GetGallerys().Find(g => g.template == a_template && g.type == 0); }

    // A test's own call to the server stand-in (no session) about this player's record.
    static void TestCall(string a_protocol, string a_json)
    {
        // a_json is spliced in as members without braces, so "card":1,"rank":2 becomes
        // {"user":"<id>","card":1,"rank":2}.
        string answer = GameHost.Post("", new Dictionary<string, string> { ["protocol"] = a_protocol, ["json"] = "{\"user\":\"" + ObraRoManager.Ins.user_id + "\"," + a_json + "}" });
        Assert.Contains("true", answer);
        // Posts SyncVerRequest so the client's version sync runs after the server-side change;
        // callers then WaitFor the changed value.
        UnityWebRequest.Instance.Post(new SyncVerRequest(), true);
    }

    [Fact]
    public void MissionsSyncShowByTabAndPayOutWhenClaimed()
    {
        using var game = NewPlayer("Mia");
        game.Run("call MissionUIManager OnEnter");
        // OnEnter starts the mission sync; mission 1 can be absent until the answer comes, hence
        // the null-conditional.
        Assert.True(game.WaitFor(() => MissionManager.Ins.GetMission(1)?.m_missionState == MissionState.CLEAR), "the day's login clears the daily mission");
        game.Frames(1.2);
        var ui = GameHost.Find<MissionUIManager>();
        // Tabs by open type: daily, normal (the disabled one left out), event with the from-start ones.
        Assert.Equal(new[] { 1 }, ui.ReuseViews[0].m_list.Select(t => t.ID).OrderBy(i => i));
        // Each tab's m_list holds templates by open type; the IDs are sorted because only
        // membership is checked, not list order.
        Assert.Equal(new[] { 2, 4 }, ui.ReuseViews[1].m_list.Select(t => t.ID).OrderBy(i => i));
        Assert.Equal(new[] { 3, 5 }, ui.ReuseViews[2].m_list.Select(t => t.ID).OrderBy(i => i));
        // Only the daily tab's badge is lit at this point, with the main map tip on.
        Assert.True(ui.Tips[0].activeSelf && !ui.Tips[1].activeSelf && ui.m_mainMapTip.activeSelf);

        int coins = UserProfileManager.Ins.GetCoin(CoinDef.GAME);
        MissionUnit unit = Unit(0, 1);
        Assert.True(unit.m_button.isEnabled);
        // Claims the gift; coins were read just before so the 500 can be checked as a difference.
        unit.onClick();
        Assert.True(game.WaitFor(() => UserProfileManager.Ins.GetCoin(CoinDef.GAME) == coins + 500), "the gift's 500 coins");
        Assert.Equal(MissionState.GETGIFT, MissionManager.Ins.GetMission(1).m_missionState);
        game.Frames(1.2);
        // Unit is looked up again rather than reusing the row found before the claim.
        Assert.Equal("Icon_Clean", Unit(0, 1).m_clearsprite.spriteName);
        Assert.False(Unit(0, 1).m_button.isEnabled);
        // Emptying the in-memory list and calling Load brings GETGIFT back, so the claimed state
        // does not live only in m_missions.
        MissionManager.Ins.m_data.m_missions = new List<MissionPacket>();
        MissionManager.Ins.Load();
        Assert.Equal(MissionState.GETGIFT, MissionManager.Ins.GetMission(1).m_missionState);
    }

    [Fact]
    public void UnclearedMissionCannotBeClaimedAndEventMissionClearsAtOnce()
    {
        using var game = NewPlayer("Max");
        game.Run("call MissionUIManager OnEnter");
        Assert.True(game.WaitFor(() => MissionManager.Ins.GetMission(5)?.m_missionState == MissionState.CLEAR), "no target: clears at once");
        game.Frames(1.2);
        Assert.Equal(0, MissionManager.Ins.GetMission(5).m_recordValue);
        // Mission 2 has no packet yet and GetMission returns null, yet its tab row still shows 0/1
        // with a disabled button.
        Assert.Null(MissionManager.Ins.GetMission(2));
        MissionUnit unit = Unit(1, 2);
        Assert.False(unit.m_button.isEnabled);
        Assert.Equal("0/1", unit.m_missionTarget.text);
        Assert.True(unit.m_notFinish.activeSelf);
    }

    [Fact]
    public void DateSyncOncePerDayAndChecksumMismatchReloads()
    {
        using var game = NewPlayer("Dee");
        Assert.True(game.WaitFor(() => MissionManager.Ins.m_data.synctime == System.DateTime.Today), "date synced on entering the main menu");
        // SyncDate returns true once synctime is today; set to yesterday it returns false and a
        // new sync brings synctime back to today.
        Assert.True(MissionManager.Ins.SyncDate());
        MissionManager.Ins.m_data.synctime = System.DateTime.Today.AddDays(-1);
        Assert.False(MissionManager.Ins.SyncDate());
        Assert.True(game.WaitFor(() => MissionManager.Ins.m_data.synctime == System.DateTime.Today));

        // A local list that differs from the server's fails the checksum and is fetched again.
        Assert.True(game.WaitFor(() => MissionManager.Ins.GetMission(1) != null));
        game.Frames(1.2);
        // The local state is changed so it no longer matches the server's and the private
        // bCheckSum flag is set false; HandleVerSync with the unchanged SVN then leads to the list
        // being fetched again, which restores CLEAR.
        MissionManager.Ins.GetMission(1).m_missionState = MissionState.NEW;
        typeof(MissionManager).GetField("bCheckSum", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(MissionManager.Ins, false);
        MissionManager.Ins.HandleVerSync(MissionManager.Ins.m_data.SVN);
        Assert.True(game.WaitFor(() => MissionManager.Ins.GetMission(1)?.m_missionState == MissionState.CLEAR), "the server's list back");
    }

    [Fact]
    public void AchievementCountersAddUpToTheCapAndKeepTheMax()
    {
        using var game = NewPlayer(null);
        var ach = AchievementManager.Ins;
        // int.MaxValue - 5 plus 10 would overflow to a negative int; AddAch holds the total at
        // int.MaxValue.
        ach.AddAch(7, int.MaxValue - 5);
        ach.AddAch(7, 10);
        Assert.Equal(int.MaxValue, ach.GetProgress(7));
        // UpdateMax keeps the larger value: 30 stays after 20, and an ID never touched reads 0.
        ach.UpdateMax(8, 30);
        ach.UpdateMax(8, 20);
        Assert.Equal(30, ach.GetProgress(8));
        Assert.Equal(0, ach.GetProgress(9));
    }

    [Fact]
    public void GalleryByModeGiftsRaiseAffectionAndAllInPicksTheItems()
    {
        using var game = NewPlayer("Gil");
        var gallery = GameHost.Find<GalleryManager>();
        var faith = GameHost.Find<FaithManager>();
        game.Run("call GalleryManager ApplyGallery");
        // Every player template except ID 0 is listed in the gallery tab.
        int templates = DataManager.instance.GetStorage<PlayerTemplateStorage>().GetAll().Count(t => t.ID != 0);
        Assert.Equal(templates, gallery.ReuseViews[1].m_list.Count);
        // ApplyFaith fills tab 0 with the type 0 entries and leaves tab 1 empty.
        game.Run("call GalleryManager ApplyFaith");
        Assert.Equal(CardManager.Ins.GetGallerys().Count(g => g.type == 0), gallery.ReuseViews[0].m_list.Count);
        Assert.Empty(gallery.ReuseViews[1].m_list);

        Give(FLOWER, 6);
        Assert.True(game.WaitFor(() => ItemManager.Ins.GetItemAmount(FLOWER) == 6), "flowers in the bag");
        game.Run("call GalleryManager.ReuseViews[0] OnBtnClick 10");
        // A new card starts at affection rank 0.
        Assert.Equal(0, faith.m_curRank.Number);
        Assert.True(game.WaitFor(() => faith.m_favAllInBtn.isEnabled));

        // One flower, after the yes/no box.
        game.Run("call FaithManager OnBtnGive " + FLOWER);
        TapAccept();
        Assert.True(game.WaitFor(() => Fav(1).value == 10 && faith.m_curRank.Number == 1), "rank 1 at 10");
        Assert.Equal(5, ItemManager.Ins.GetItemAmount(FLOWER));
        Assert.True(faith.m_performLabel.gameObject.activeSelf);
        // Each gift counts toward mission 4, whose record reads 1 after one flower.
        Assert.True(game.WaitFor(() => MissionManager.Ins.GetMission(4)?.m_recordValue == 1), "the gift mission counts");

        // All in: rank 2 needs 40 more, four flowers.
        game.Run("call FaithManager OnBtnAllin");
        // From 10 to 50 is 40 affection, four flowers of 10, so 1 of the remaining 5 stays in the
        // bag.
        Assert.True(game.WaitFor(() => Fav(1).value == 50 && faith.m_curRank.Number == 2), "rank 2 at 50");
        Assert.Equal(1, ItemManager.Ins.GetItemAmount(FLOWER));
        Assert.True(game.WaitFor(() => MissionManager.Ins.GetMission(4)?.m_missionState == MissionState.CLEAR));
    }

    [Fact]
    public void FullAffectionWarnsAndSendsNothing()
    {
        using var game = NewPlayer("Fay");
        var faith = GameHost.Find<FaithManager>();
        Give(FLOWER, 41);
        Assert.True(game.WaitFor(() => ItemManager.Ins.GetItemAmount(FLOWER) == 41));
        game.Run("call GalleryManager ApplyFaith\ncall GalleryManager.ReuseViews[0] OnBtnClick 10");
        // Each all-in raises the card one rank here, so the loop waits for rank 1, 2 and so on up
        // to Define.FAV_MAX.
        for (int rank = 1; rank <= Define.FAV_MAX; rank++)
        {
            game.Run("call FaithManager OnBtnAllin");
            Assert.True(game.WaitFor(() => faith.m_curRank.Number == rank), "rank " + rank);
        }
        Assert.Equal(400, Fav(1).value);
        Assert.Null(Box());
        // At full affection OnBtnGive shows the warning; a frame later the last flower and the 400
        // are unchanged, so no gift was sent.
        game.Run("call FaithManager OnBtnGive " + FLOWER);
        Assert.NotNull(Box());
        game.Frames(1);
        Assert.Equal(1, ItemManager.Ins.GetItemAmount(FLOWER));
        Assert.Equal(400, Fav(1).value);
    }

    [Fact]
    public void AffectionRewardPaysForTheRanksNotYetTaken()
    {
        using var game = NewPlayer("Tia");
        var gallery = GameHost.Find<GalleryManager>();
        Assert.True(game.WaitFor(() => Fav(1).template == 1));
        // test/rank sets card 1's rank to 2 on the server; the sync then shows it as maxrank.
        TestCall("test/rank", "\"card\":1,\"rank\":2");
        Assert.True(game.WaitFor(() => Fav(1).maxrank == 2), "the gallery holds rank 2");
        game.Run("call GalleryManager ApplyGallery");
        Assert.True(gallery.Tips[0].activeSelf, "a reward to take");
        int shop = UserProfileManager.Ins.GetCoin(CoinDef.SHOP);
        game.Run("call GalleryManager.ReuseViews[0] OnBtnClick 10");
        // With maxrank 2 and nothing taken yet, opening the entry pays for ranks 1 and 2: take
        // becomes 2 and shop coins rise by 2, one per rank.
        Assert.True(game.WaitFor(() => Fav(1).take == 2 && UserProfileManager.Ins.GetCoin(CoinDef.SHOP) == shop + 2), "two ranks paid");
        Assert.NotNull(Box());
        Assert.True(game.WaitFor(() => !gallery.Tips[0].activeSelf), "the badge goes out");
    }

    [Fact]
    public void AllInHitsTheTargetExactlyElseTheSmallestOvershoot()
    {
        // Process takes the target and, per item in SetAmount's order, the count on hand, and
        // returns how many of each to use.
        var exact = new FavAllIn();
        var items = new List<ItemTemplate> { new ItemTemplate { value = 10 }, new ItemTemplate { value = 30 } };
        exact.SetAmount(ref items);
        Assert.Equal(new[] { 1, 1 }, exact.Process(4, new List<int> { 5, 1 }));
        var over = new FavAllIn();
        var big = new List<ItemTemplate> { new ItemTemplate { value = 30 } };
        over.SetAmount(ref big);
        // With a single item of value 30, two are used here; in the next case only one is on hand
        // and Process returns that one.
        Assert.Equal(new[] { 2 }, over.Process(4, new List<int> { 2 }));
        Assert.Equal(new[] { 1 }, over.Process(9, new List<int> { 1 }));
    }

    static GardenInfo Info() { return GardenDataManager.Ins.GetGardenInfo(); }

    // Builds the first site (free) and plants garden 1 (two cards) on it.
    static void BuildAndCrop(GameHost a_game, GardenManager a_garden, params int[] a_cards)
    {
        // Builds only while the site is at level 0, so later calls in the same test go straight to
        // planting.
        if (Info().subLevel[0] == 0)
        {
            a_game.Run("call GardenUpgradeManager OpenGarden GARDEN");
            Assert.True(GameHost.Find<GardenUpgradeManager>().btnBuild.isEnabled, "the first site is free");
            a_game.Run("call GardenUpgradeManager OnClickBuild");
            Assert.True(a_game.WaitFor(() => Info().subLevel[0] == 1), "site built");
        }
        // Each planting adds one to the site's use count; the wait compares against the count read
        // here.
        int used = Info().useCount[0];
        a_game.Run("call GardenManager OnClickCrop 1");
        TapAccept();
        // Hands the card IDs straight to the crop callback, as the card bag would on return.
        a_garden.OnCardBagCropReturn(new List<int>(a_cards));
        Assert.True(a_game.WaitFor(() => Info().useCount[0] == used + 1 && GardenDataManager.Ins.GetGardens().Exists(g => g.template == 1)), "planted");
    }

    [Fact]
    public void GardenBuildsCropsWithCardsAndGains()
    {
        using var game = NewPlayer("Gus");
        var garden = GameHost.Find<GardenManager>();
        BuildAndCrop(game, garden, 1, 2);
        // Bit 0x10 of the card's flag is set while it works a garden and is cleared after the
        // gain, as checked further down.
        Assert.True(game.WaitFor(() => (CardManager.Ins.GetCard(1).flag & 0x10) != 0), "the card works the garden");
        Assert.Equal(new List<int> { 1, 2 }, GardenDataManager.Ins.GetGardens()[0].member);

        // Ready in an hour: gaining now costs shop coins, after a yes/no.
        int shop = UserProfileManager.Ins.GetCoin(CoinDef.SHOP);
        game.Run("call GardenManager OnClickGain 1");
        TapAccept();
        // The gain gives one of item 101 and removes garden 1, and the shop coins drop by
        // Define.GARDEN_REFRESH_COST.
        Assert.True(game.WaitFor(() => ItemManager.Ins.GetItemAmount(101) == 1 && !GardenDataManager.Ins.GetGardens().Exists(g => g.template == 1)), "gained");
        Assert.True(game.WaitFor(() => UserProfileManager.Ins.GetCoin(CoinDef.SHOP) == shop - Define.GARDEN_REFRESH_COST));
        Assert.Equal(110, Info().subExp[0]);
        // Level 1 runs from GardenExpNeed[0] to [1]: 10 of its 100 shown.
        Assert.True(game.WaitFor(() => (garden.m_curExp[0].Number, garden.m_maxExp[0].Number) == (10, 100)));
        Assert.True(game.WaitFor(() => (CardManager.Ins.GetCard(1).flag & 0x10) == 0), "the card is free again");
        // The first gain clears mission 6.
        Assert.Equal(MissionState.CLEAR, MissionManager.Ins.GetMission(6).m_missionState);
    }

    [Fact]
    public void GardenResetsUsesUpgradesAndWarnsWithoutShopCoins()
    {
        using var game = NewPlayer("Ida");
        var garden = GameHost.Find<GardenManager>();
        BuildAndCrop(game, garden, 1, 2);
        game.Run("call GardenManager OnClickGain 1");
        TapAccept();
        Assert.True(game.WaitFor(() => GardenDataManager.Ins.GetGardens().Count == 0));
        BuildAndCrop(game, garden, 1, 2);
        // Two plantings on the site make a use count of 2.
        Assert.Equal(2, Info().useCount[0]);
        Assert.Equal((0, 2), (garden.m_use[0].m_cur.Number, garden.m_use[1].m_cur.Number));
        game.Run("call GardenManager OnClickGain 1");
        TapAccept();
        // The second early gain spends the last of the shop coins, which the warning case later in
        // this test relies on.
        Assert.True(game.WaitFor(() => GardenDataManager.Ins.GetGardens().Count == 0 && UserProfileManager.Ins.GetCoin(CoinDef.SHOP) == 0));

        // All uses taken: the first reset is free.
        Assert.True(game.WaitFor(() => garden.m_resetBtn.isEnabled));
        game.Run("call GardenManager OnResetGarden");
        TapAccept();
        // The reset gives the uses back and counts itself in garden_refresh.
        Assert.True(game.WaitFor(() => Info().useCount[0] == 0 && Info().garden_refresh == 1), "uses back");

        // No shop coins for an early gain: the warning shows and nothing is sent.
        BuildAndCrop(game, garden, 1, 2);
        game.Run("call GardenManager OnClickGain 1");
        Assert.NotNull(Box());
        // The warning is hidden directly, without accepting, and a frame later garden 1 is still
        // planted, so no gain was sent.
        Box().gameObject.SetActive(false);
        game.Frames(1);
        Assert.True(GardenDataManager.Ins.GetGardens().Exists(g => g.template == 1));

        // The base house: a wood a level.
        Give(401, 1);
        Assert.True(game.WaitFor(() => ItemManager.Ins.GetItemAmount(401) == 1));
        var upgrade = GameHost.Find<GardenUpgradeManager>();
        game.Run("call GardenUpgradeManager OpenBaseHouse");
        // One wood (item 401) pays for one level: the button is enabled with it and disabled once
        // it is spent.
        Assert.True(upgrade.btnUpgrade.isEnabled);
        game.Run("call GardenUpgradeManager OnClickUpgrade");
        Assert.True(game.WaitFor(() => Info().Level == 1 && ItemManager.Ins.GetItemAmount(401) == 0), "level 1");
        Assert.False(upgrade.btnUpgrade.isEnabled);
    }

    [Fact]
    public void GardenFeedbackPaysTheSiteLevelWhenDue()
    {
        using var game = NewPlayer("Fen");
        game.Run("call GardenUpgradeManager OpenGarden GARDEN\ncall GardenUpgradeManager OnClickBuild");
        Assert.True(game.WaitFor(() => Info().subLevel[0] == 1), "site built");
        int shop = UserProfileManager.Ins.GetCoin(CoinDef.SHOP);
        // Not due yet: nothing is sent.
        game.Run("call GardenUpgradeManager OpenGarden GARDEN");
        game.Frames(1);
        Assert.Equal(shop, UserProfileManager.Ins.GetCoin(CoinDef.SHOP));
        // test/garden moves the site's feedback date nine hours back, past Define.FEEDBACK_HOUR.
        TestCall("test/garden", "\"hours\":9");
        Assert.True(game.WaitFor(() => (System.DateTime.Now - Info().feedbackDate[0]).TotalHours > Define.FEEDBACK_HOUR), "nine hours back");
        Assert.True(GameHost.Find<GardenUpgradeManager>().feedbackObj[0].activeSelf);
        game.Run("call GardenUpgradeManager OpenGarden GARDEN");
        // Opening the site when due pays its level, 1 here, in shop coins, shows a box and
        // restarts the feedback clock.
        Assert.True(game.WaitFor(() => UserProfileManager.Ins.GetCoin(CoinDef.SHOP) == shop + 1), "the site's level in shop coins");
        Assert.NotNull(Box());
        Assert.True(game.WaitFor(() => (System.DateTime.Now - Info().feedbackDate[0]).TotalHours < 1), "the next round starts");
    }

    [Fact]
    public void FusionStartsFinishesAndItsRoomFrees()
    {
        using var game = NewPlayer("Rex");
        var rooms = GameHost.Find<RoomManager>();
        var combine = GameHost.Find<CombineManager>();
        // No room yet: the first slot buys one (5 shop coins).
        rooms.m_units[0].OnClickBtn();
        TapAccept();
        // Buying the room leaves 5 shop coins, which later pay the early finish.
        Assert.True(game.WaitFor(() => UserProfileManager.Ins.RoomSize == 1 && UserProfileManager.Ins.GetCoin(CoinDef.SHOP) == 5), "room bought");

        rooms.m_units[0].OnClickBtn();
        Assert.True(rooms.m_combineObj.activeSelf);
        combine.OnClickLeftCardReturn(CardManager.Ins.GetCard(2));
        Assert.Equal("God", combine.m_leftNameRaceAndPassive[1].GetComponent<UILabel>().text);
        combine.OnClickRightCardReturn(CardManager.Ins.GetCard(3));
        // Without the percentage item nothing is sent.
        Assert.False(combine.m_btnStart.isEnabled);
        combine.OnClickStart();
        game.Frames(1);
        Assert.Empty(TempDataManager.Ins.m_rooms);

        // Cards in a team are refused with the server's message; out of the team they fuse.
        Give(108, 1);
        Assert.True(game.WaitFor(() => ItemManager.Ins.GetItemAmount(108) == 1));
        rooms.m_units[0].OnClickBtn();
        combine.OnClickLeftCardReturn(CardManager.Ins.GetCard(2));
        combine.OnClickRightCardReturn(CardManager.Ins.GetCard(3));
        combine.OnClickParamValueReturn(108);
        combine.OnClickStart();
        Assert.True(game.WaitFor(() => Box() != null), "refused");
        Assert.Empty(TempDataManager.Ins.m_rooms);
        // Accepts the refusal, clears Party1 on the party screen and confirms, then returns to the
        // main menu and waits a second before retrying.
        game.Run("call WarningBoxLine2 Accept\ncall MainUIAnimTrigger OpenParty\ncall PartyManager OnClaerGroup Party1\ncall WarningBoxLine2 Accept\ncall MainUIAnimTrigger BackToMainMenu\nwait 1");
        // The bag's last tapped card goes in the fusion.
        game.Run("call MainUIAnimTrigger OpenCardBag\ncall CardBagManager.ReuseViews[0] OnBtnClick 3\ncall MainUIAnimTrigger BackToMainMenu\nwait 1");
        rooms.m_units[0].OnClickBtn();
        combine.OnClickLeftCardReturn(CardManager.Ins.GetCard(2));
        combine.OnClickRightCardReturn(CardManager.Ins.GetCard(3));
        combine.OnClickParamValueReturn(108);
        // The fusion costs 1000 game coins, all the player has, as the wait for 0 coins shows.
        Assert.Equal(1000, combine.m_cost.Number);
        Assert.True(combine.m_btnStart.isEnabled);
        combine.OnClickStart();
        Assert.True(game.WaitFor(() => TempDataManager.Ins.m_rooms.Count == 1 && UserProfileManager.Ins.GetCoin(CoinDef.GAME) == 0), "fusion started");
        // Bit 32 of card 2's flag marks it as fusing, and item 108 is used up.
        Assert.True(game.WaitFor(() => (CardManager.Ins.GetCard(2).flag & 32) != 0 && ItemManager.Ins.GetItemAmount(108) == 0));
        Assert.True(rooms.m_units[0].m_on.activeSelf);

        // Review, then finish early for two shop coins.
        rooms.m_units[0].OnClickInfo();
        Assert.True(combine.m_btnStart.isEnabled);
        combine.OnClickStart();
        TapAccept();
        Assert.True(game.WaitFor(() => TempDataManager.Ins.m_rooms.Count == 0 && CardManager.Ins.GetCards().Exists(k => k.generation == 1)), "fusion taken");
        Assert.DoesNotContain(CardManager.Ins.GetCards(), k => k.id == 2 || k.id == 3);
        // Finishing early costs 2 shop coins, so 5 become 3, and the room's on marker goes out.
        Assert.True(game.WaitFor(() => UserProfileManager.Ins.GetCoin(CoinDef.SHOP) == 3 && !rooms.m_units[0].m_on.activeSelf));
        game.Run("call MainUIAnimTrigger OpenCardBag\ncall CardBagManager OnEnterPanel");
        // The bag's size label counts the cards after the two inputs leave and the result arrives.
        Assert.Equal(CardManager.Ins.GetCards().Count, GameHost.Find<CardBagManager>().m_curSize.Number);
    }
}
