/*
 * Drives clan features through the game as a signed-in player while other players, each an `Other`
 * with its own HTTP session, post requests to the server directly. `New` clears the response
 * dispatcher's private statics and sets a unique sign-in name before building a `GameHost`, so the
 * host keeps that name instead of generating one. Each test then runs typed commands, waits on
 * `ClanDataManager` data or UI units, and uses `Posts` to check which protocols the game sent or
 * withheld. `Dispose` restores the sign-in name saved when the test's instance was built, because
 * xUnit builds one instance per test.
 */
using System.Collections;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Clans and clan chat. The game's player joins as the Player does; the other players post to
// the server stand-in themselves, as their own clients would.
public class ClanTests : IDisposable
{
    /// <summary>
    /// Captured once per test instance, before `New` replaces the name, so `Dispose` can put it
    /// back.
    /// </summary>
    readonly string signIn = FenvaVel.ObraRo.SignInName;

    public void Dispose() { FenvaVel.ObraRo.SignInName = signIn; }

    // Another player's client: registered and logged in, posting protocol and json with its session.
    sealed class Other
    {
        /// <summary>
        /// The other player's own client: its session and key are never shared with the game under
        /// test.
        /// </summary>
        readonly HttpClient http = new HttpClient();
        readonly string sid, key;
        public readonly int Code;
        public readonly string Name;

        public Other(string a_name)
        {
            Name = a_name;
            string id = "other-" + Guid.NewGuid().ToString("N");
            // Registration sends no session (`sid` is still null), and the returned `inviteCode`
            // becomes `Code`, which the tests use both as the player's member id and as the search
            // key.
            Code = (int)Send("SimpleRegisterRequest", new JsonObject { ["user_id"] = id, ["nickname"] = a_name })["inviteCode"];
            var r = http.PostAsync(GameHost.Server + "route/", Form("SimpleLoginRequest", new JsonObject { ["user_id"] = id, ["key1"] = "qz" })).Result;
            // Takes the first cookie's name=value pair and drops its first four characters, so a
            // pair like "xyz=abc" gives "abc".
            sid = r.Headers.GetValues("Set-Cookie").First().Split(';')[0].Substring(4);
            var k = new StringBuilder((string)JsonNode.Parse(r.Content.ReadAsStringAsync().Result)["key2"]);
            // The AES key is the login's `key2` with the characters at index 2 and 8 replaced.
            k[2] = 'q';
            k[8] = 'z';
            key = k.ToString();
        }

        FormUrlEncodedContent Form(string a_protocol, JsonObject a_json)
        {
            // Before login `sid` is null, so an empty `sessionID` is sent.
            return new FormUrlEncodedContent(new Dictionary<string, string> { ["protocol"] = a_protocol, ["json"] = a_json.ToJsonString(), ["sessionID"] = sid ?? "" });
        }

        public JsonNode Send(string a_protocol, JsonObject a_json)
        {
            return JsonNode.Parse(http.PostAsync(GameHost.Server + "route/", Form(a_protocol, a_json)).Result.Content.ReadAsStringAsync().Result);
        }

        // As SecretEncrypt does with the session key.
        public string Secret(string a_text)
        {
            using var aes = Aes.Create();
            // The key's UTF-8 bytes must be 16, 24 or 32 long, or `Aes` rejects the key.
            aes.Key = Encoding.UTF8.GetBytes(key);
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(a_text), Encoding.UTF8.GetBytes("jw9ej34mblao342j")));
        }

        public int CreateGuild(string a_name, ClanInviteType a_type, string a_password = "")
        {
            var r = Send("CreateGuildRequest", new JsonObject { ["name"] = a_name, ["invite_type"] = (int)a_type, ["info"] = "hi", ["password"] = Secret(a_password) });
            // The created clan's id is read from the third string in `JSONStrs`, itself parsed as
            // JSON.
            return (int)JsonNode.Parse((string)r["JSONStrs"][2])["info"]["id"];
        }
    }

    // A new player on the main menu, in a new session of this process: the response dispatcher's
    // statics start over, as in a new process, and the sign-in name is the player's own.
    static GameHost New(string a_nick)
    {
        const BindingFlags S = BindingFlags.NonPublic | BindingFlags.Static;
        // These are private statics looked up by name; if a field is renamed, `GetField` returns
        // null and the call throws.
        typeof(WebResponseDispatcher).GetField("beginProcessing", S).SetValue(null, false);
        ((IDictionary)typeof(WebResponseDispatcher).GetField("responseCallbacks", S).GetValue(null)).Clear();
        ((IList)typeof(WebResponseDispatcher).GetField("responses", S).GetValue(null)).Clear();
        // A unique name is neither "player" nor the host's last generated name, so the `GameHost`
        // constructor keeps it.
        FenvaVel.ObraRo.SignInName = a_nick + Guid.NewGuid().ToString("N");
        return new GameHost(a_nick);
    }

    static ClanData Data { get { return ClanDataManager.Ins.Data; } }

    static List<T> Units<T>(Component a_view) where T : Component
    {
        // Only units whose own `activeSelf` is set; pooled units left inactive are skipped.
        return a_view.GetComponentsInChildren<T>(true).Where(u => u.gameObject.activeSelf).ToList();
    }

    // Runs a_act and returns the protocols the game posted meanwhile (its "Post X" lines).
    static List<string> Posts(GameHost a_game, Action a_act, double a_seconds = 1)
    {
        // Console output is redirected while `a_act` runs and frames pass, then restored even if
        // the action throws.
        var was = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { a_act(); a_game.Frames(a_seconds); }
        finally { Console.SetOut(was); }
        // A line "Post DonateRequest\r" becomes "DonateRequest"; `Trim` removes the carriage
        // return.
        return log.ToString().Split('\n').Where(l => l.StartsWith("Post ")).Select(l => l.Substring(5).Trim()).ToList();
    }

    static void Create(GameHost a_game, string a_name)
    {
        // Opens the create panel, types the name and the info text, then submits the input so the
        // create button can enable.
        a_game.Run("call MainUIAnimTrigger OpenClanCreate\ncall ClanManager OnEnterPanel\n" +
            "type ClanCreateManager.createName.gameObject.m_Components[1] " + a_name + "\ntype ClanCreateManager.createInfo.gameObject.m_Components[1] All welcome\n" +
            "call ClanCreateManager OnSubmitInput");
        Assert.True(GameHost.Find<ClanCreateManager>().createBtn.isEnabled);
        int gold = UserProfileManager.Ins.GetCoin(CoinDef.GAME);
        a_game.Run("call ClanCreateManager OnCreateClanSure");
        // Creation is done once the name matches, the clan has a single member and game coins have
        // dropped.
        Assert.True(a_game.WaitFor(() => Data.name == a_name && ClanDataManager.Ins.GetMember(false).Count == 1 && UserProfileManager.Ins.GetCoin(CoinDef.GAME) < gold), "clan created");
    }

    [Fact]
    public void ClanIsCreatedJoinedRunAndLeft()
    {
        using var game = New("Ann");
        int gold = UserProfileManager.Ins.GetCoin(CoinDef.GAME), shop = UserProfileManager.Ins.GetCoin(CoinDef.SHOP);
        Create(game, "Knights");
        int knights = Data.id;
        Assert.Equal(ClanMemberPermission.MASTER, Data.permission);
        Assert.Equal("Leader", GameHost.Find<ClanHallManager>().m_leader.label.text);
        Assert.Equal("Knights", GameHost.Find<ClanManager>().m_guildName.text);
        // Creating a clan costs 500 game coins and 5 shop coins.
        Assert.Equal(gold - 500, UserProfileManager.Ins.GetCoin(CoinDef.GAME));
        Assert.Equal(shop - 5, UserProfileManager.Ins.GetCoin(CoinDef.SHOP));

        // The clan asks to verify; Dan applies and the leader takes him in.
        game.Run("call ClanHallManager OnChangeInvite_Right\ncall ClanHallManager OnChangeInvite_Sure");
        // One step right on the invite setting gives `VERIFY`, so Dan's application waits for
        // approval instead of joining.
        Assert.True(game.WaitFor(() => Data.invite_type == ClanInviteType.VERIFY));
        var dan = new Other("Dan");
        dan.Send("ApplyGuildRequest", new JsonObject { ["guildid"] = Data.id, ["password"] = dan.Secret("") });
        // Makes the game refresh clan data; `GetMember(true)` lists pending applicants,
        // `GetMember(false)` the members.
        game.Run("call ClanDataManager QueryCheckSum");
        Assert.True(game.WaitFor(() => ClanDataManager.Ins.GetMember(true).Count == 1));
        // Tab 3 holds the applicants; `OnAccept` with Dan's code takes him in.
        game.Run("call ClanHallManager Tab 3\ncall ClanHallManager.ReuseViews[3] OnAccept " + dan.Code);
        Assert.True(game.WaitFor(() => Data.count == 2 && ClanDataManager.Ins.GetMember(false).Exists(m => m.name == "Dan") && ClanDataManager.Ins.GetMember(true).Count == 0));

        // Dan's card in the hall: made sub-leader, then leader.
        game.Run("call ClanHallManager Tab 1\ncall ClanHallManager.ReuseViews[1] OnAccept " + dan.Code + "\ncall ClanHallManager.m_memberInfoWindow OnTransferSubLeaderSure");
        Assert.True(game.WaitFor(() => Data.sub_leaders.Contains(dan.Code)));
        game.Run("call ClanHallManager.ReuseViews[1] OnAccept " + dan.Code + "\ncall ClanHallManager.m_memberInfoWindow OnTransferLeaderSure");
        // After handing over leadership, Ann's own permission drops to `NONE`.
        Assert.True(game.WaitFor(() => Data.leader == dan.Code && Data.permission == ClanMemberPermission.NONE));

        // No longer the leader, Ann may leave.
        Assert.True(GameHost.Find<ClanHallManager>().m_leaveBtn.isEnabled);
        game.Run("call ClanHallManager OnLeaveSure");
        // With no clan, `Data.id` is -1.
        Assert.True(game.WaitFor(() => !ClanDataManager.Ins.HasGuild() && Data.id == -1));
        Assert.False(GameHost.Find<ClanManager>().mainBtn[0].gameObject.activeSelf);

        // Applying again so soon after leaving: the warning shows and nothing is sent.
        var posts = Posts(game, () => game.Run("call MainUIAnimTrigger OpenClanCreate\ncall ClanCreateManager Tab 1\ncall ClanCreateManager.ReuseViews[1] OnAccept " + knights + " VERIFY"));
        Assert.DoesNotContain("ApplyGuildRequest", posts);
        Assert.NotNull(GameHost.Find<WarningBoxLine2>());
    }

    [Fact]
    public void PostedMessageComesBackOnThePollAndShows()
    {
        using var game = New("Eve");
        Create(game, "Owls");
        game.Run("type GuildChatManager.m_comment.gameObject.m_Components[1] Hello owls\ncall GuildChatManager PostCommentRequest");
        // The posted line is only checked once it is back in the clan's chat data.
        Assert.True(game.WaitFor(() => Data.m_chat.Exists(c => c.m_comment == "Hello owls" && c.m_name == "Eve")));

        // Another member's line arrives with the next timed poll and pops up while the window is closed.
        var fay = new Other("Fay");
        // Eve's clan kept its creation invite setting, so Fay's application is expected to make
        // her a member, not a pending applicant.
        fay.Send("ApplyGuildRequest", new JsonObject { ["guildid"] = Data.id, ["password"] = fay.Secret("") });
        fay.Send("PostCommentRequest", new JsonObject { ["guildID"] = Data.id, ["chatVer"] = 0, ["guildComment"] = "Hi Eve" });
        var chat = GameHost.Find<GuildChatManager>();
        // Waits up to 10 seconds so a timed poll can bring Fay's line; the popup shows it as "name
        // : text".
        Assert.True(game.WaitFor(() => chat.m_chatUnit.m_chat.text == "Fay : Hi Eve", 10));
        Assert.Contains(Units<GuildChatUnit>(chat.ReuseViews[0]), u => u.m_chat.text == "Eve : Hello owls");

        // Fay's joining came as a system line; the filter shows the chat lines only, then the system lines only.
        Assert.True(game.WaitFor(() => ClanDataManager.Ins.GetMember(false).Exists(m => m.name == "Fay")));
        // First click: chat lines only, recognised by " : ", which here are Eve's and Fay's.
        game.Run("call GuildChatManager ClickFilter");
        Assert.All(Units<GuildChatUnit>(chat.ReuseViews[0]), u => Assert.Contains(" : ", u.m_chat.text));
        Assert.Equal(2, Units<GuildChatUnit>(chat.ReuseViews[0]).Count);
        // Second click: system lines only.
        game.Run("call GuildChatManager ClickFilter");
        Assert.Equal(2, Units<GuildChatUnit>(chat.ReuseViews[0]).Count); // created, Fay joined
        Assert.All(Units<GuildChatUnit>(chat.ReuseViews[0]), u => Assert.DoesNotContain(" : ", u.m_chat.text));
    }

    [Fact]
    public void WithoutAClanNothingIsPostedOrPolled()
    {
        using var game = New("Gil");
        // Gil has no clan, so both requests must be withheld.
        var posts = Posts(game, () => game.Run("call GuildChatManager PostCommentRequest\ncall GuildChatManager QueryChatRequest"));
        Assert.DoesNotContain("PostCommentRequest", posts);
        Assert.DoesNotContain("QueryChatRequest", posts);
    }

    [Fact]
    public void ClansAreFoundByClanOrPlayerAppliedToAndJoinedWithTheirPassword()
    {
        var bob = new Other("Bob");
        var cid = new Other("Cid");
        // Both clans are created on the server by other players before the game starts.
        bob.CreateGuild("Wolves", ClanInviteType.VERIFY);
        int owls = cid.CreateGuild("Bears", ClanInviteType.PASSWORD, "honey");
        using var game = New("Hal");
        var create = GameHost.Find<ClanCreateManager>();
        // Recommended clans should include at least the two just created.
        game.Run("call ClanCreateManager OnRecommand");
        Assert.True(game.WaitFor(() => create.ReuseViews[1].Count >= 2));

        // A clan that verifies: the application waits in the second list and is taken back.
        game.Run("call ClanCreateManager OnSearchByPlayer " + bob.Code);
        Assert.True(game.WaitFor(() => ClanDataManager.Ins.GetPublicGuild().Count == 1 && ClanDataManager.Ins.GetPublicGuild()[0].name == "Wolves"));
        var wolves = Units<ClanGuildUnit>(create.ReuseViews[1]).Single();
        Assert.Equal(("By approval", "Apply"), (wolves.inviteTypeLabel.label.text, wolves.btnLabel.label.text));
        wolves.OnAccept();
        // The application moves the clan from list 1 to list 2 and marks the player `INAPPLY`.
        Assert.True(game.WaitFor(() => Data.status == ClanMemberStatus.INAPPLY && create.ReuseViews[2].Count == 1));
        Assert.DoesNotContain(create.ReuseViews[1].m_list, g => g.name == "Wolves");
        // Accepting the unit in list 2 withdraws the application.
        Units<ClanGuildUnit>(create.ReuseViews[2]).Single().OnAccept();
        Assert.True(game.WaitFor(() => Data.guild_apply.Count == 0 && create.ReuseViews[2].Count == 0));

        // A clan with a password, found by its code: a wrong one is refused, the right one joins.
        int code = (int)JsonNode.Parse((string)cid.Send("QueryGuildTotalRequest", new JsonObject())["JSONStrs"][1])["info"]["code"];
        game.Run("call ClanCreateManager OnSearchByGuild " + code);
        Assert.True(game.WaitFor(() => ClanDataManager.Ins.GetPublicGuild().Exists(g => g.id == owls) && create.ReuseViews[1].Count == 1));
        Units<ClanGuildUnit>(create.ReuseViews[1]).Single().OnAccept();
        Assert.True(create.m_inputPasswordWindow.activeSelf);
        // An empty password is refused before any request is sent.
        Assert.DoesNotContain("ApplyGuildRequest", Posts(game, () => create.OnFinishPassword("")));
        // A wrong password leaves the player without a clan after one frame.
        game.Run("call ClanCreateManager OnFinishPassword honey!");
        game.Frames(1);
        Assert.False(ClanDataManager.Ins.HasGuild());
        // Shows the password window again before the right password is entered.
        create.m_inputPasswordWindow.SetActive(true);
        game.Run("call ClanCreateManager OnFinishPassword honey");
        Assert.True(game.WaitFor(() => Data.id == owls && Data.count == 2 && Data.permission == ClanMemberPermission.NONE));
        // The member list in the hall should show Cid once the join completes.
        Assert.True(game.WaitFor(() => Units<ClanMemberUnit>(GameHost.Find<ClanHallManager>().ReuseViews[1]).Exists(u => u.nameLabel.text == "Cid")));
    }

    [Fact]
    public void DonationsPayTheClanUntilTheCoinsRunOutAndTheHallLevelsUp()
    {
        using var game = New("Ida");
        Create(game, "Larks");
        // Template 1 is the coin donation used twice below.
        var coin = DataManager.instance.GetStorage<ClanMissionTemplateStorage>().GetAt(1);
        var donate = GameHost.Find<ClanDonateManager>();
        int gold = UserProfileManager.Ins.GetCoin(CoinDef.GAME);
        for (int i = 1; i <= 2; i++)
        {
            donate.DoDonateCheck(coin);
            game.Run("call ClanDonateManager DoDonate");
            // Each donation takes 200 game coins and adds 100 to the clan's money; for i = 2:
            // money 200, `useCount[2]` 2, gold − 400.
            Assert.True(game.WaitFor(() => Data.money == 100 * i && Data.useCount[2] == i && UserProfileManager.Ins.GetCoin(CoinDef.GAME) == gold - 200 * i));
        }
        // Two donations earn 200 dedication and 20 PP.
        Assert.Equal(200, Data.dedication_total);
        Assert.Equal(20, UserProfileManager.Ins.GetCoin(CoinDef.PP));
        // PP has no cap (its max is -1), so a regeneration tick adds to it.
        UserProfileManager.Ins.GeneratePP(5, UserProfileManager.Ins.ppCountDown);
        Assert.Equal(25, UserProfileManager.Ins.GetCoin(CoinDef.PP));

        // 100 coins left for a 200 donation: the warning shows and nothing is sent.
        var posts = Posts(game, () => donate.DoDonateCheck(coin));
        Assert.DoesNotContain("DonateRequest", posts);
        Assert.NotNull(GameHost.Find<WarningBoxLine2>());

        // The clan's 200 pay for the hall's next level.
        Assert.True(GameHost.Find<ClanHallManager>().m_lvupBtn.isEnabled);
        // Spends the clan's 200 money on level 1, leaving 0.
        game.Run("call ClanHallManager OnLevelUpSure");
        Assert.True(game.WaitFor(() => Data.level == 1 && Data.money == 0));
        // The level label reads one above `Data.level`: level 1 shows 2.
        Assert.Equal(2, GameHost.Find<ClanManager>().m_lvs[0].Number);
        // With the money spent, the button disables.
        Assert.False(GameHost.Find<ClanHallManager>().m_lvupBtn.isEnabled);
    }

    [Fact]
    public void ASubLeaderIsKickedOnlyOnceTheRoleIsTakenBack()
    {
        using var game = New("Jon");
        Create(game, "Crows");
        var kim = new Other("Kim");
        kim.Send("ApplyGuildRequest", new JsonObject { ["guildid"] = Data.id, ["password"] = kim.Secret("") });
        game.Run("call ClanDataManager QueryCheckSum");
        Assert.True(game.WaitFor(() => Data.count == 2 && ClanDataManager.Ins.GetMember(false).Count == 2));
        // `Transfer CHANGE` makes Kim a sub-leader.
        game.Run("call ClanDataManager Transfer CHANGE " + kim.Code);
        Assert.True(game.WaitFor(() => Data.sub_leaders.Contains(kim.Code)));

        // While Kim is a sub-leader, kicking sends no request.
        Assert.DoesNotContain("KickGuildMemberRequest", Posts(game, () => game.Run("call ClanDataManager Kick " + kim.Code)));
        // `Transfer REMOVE` takes the sub-leader role back, after which the kick goes through.
        game.Run("call ClanDataManager Transfer REMOVE " + kim.Code);
        Assert.True(game.WaitFor(() => Data.sub_leaders.Count == 0));
        game.Run("call ClanDataManager Kick " + kim.Code);
        Assert.True(game.WaitFor(() => Data.count == 1 && !ClanDataManager.Ins.GetMember(false).Exists(m => m.id == kim.Code)));
        // Kim's own client sees its status as `KICK`.
        Assert.Equal((int)ClanMemberStatus.KICK, (int)kim.Send("QueryGuildSelfRequest", new JsonObject())["info"]["status"]);
    }
}
