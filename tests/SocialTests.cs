/*
 * Runs friend and mailbox flows between several players on one server. Each player's session is
 * opened, used and disposed before the next one starts. Join registers a new player or logs a
 * known one in again through the login screen. The sign-in name it sets is static shared state,
 * which Dispose resets after each test. The helpers read the friend tabs and the mail list, post
 * test-only gifts into a player's mail, read and close the warning box, and capture logged posts;
 * players get random name suffixes so each test's players are new to the server.
 */
using UnityEngine;
using Xunit;

// Friends and mailbox, between players the server knows; each player's sessions come in
// turn, and the lists show what the server held at the login.
public class SocialTests : IDisposable
{
    // The next test starts as in a new process, with the default sign-in name.
    public void Dispose() { FenvaVel.ObraRo.SignInName = "player"; }

    // Signs a player in under a sign-in name: with a nickname a new player registers, without
    // one a known player logs in again.
    static GameHost Join(string a_signIn, string a_nick = null)
    {
        // The name is static, so it must be set before the host is built.
        FenvaVel.ObraRo.SignInName = a_signIn;
        if (a_nick != null) return new GameHost(a_nick);
        var game = new GameHost();
        // A known player has to finish the content download and pass the register check before the
        // main menu appears; both waits use a limit of 60.
        game.Run("call LoginUITrigger DoDownload");
        Assert.True(game.WaitFor(() => DataManager.instance.GetDonePrc() >= 1f, 60), "content download");
        game.Run("call LoginUITrigger JudgeRegister");
        Assert.True(game.WaitFor(() => GameHost.Find<MainUIManager>() != null, 60), "main menu");
        // Half a second of frames lets the lists loaded at login settle.
        game.Frames(0.5);
        return game;
    }

    /// <summary>
    /// Six hex characters from a new GUID keep the name apart from other runs.
    /// </summary>
    static string Name(string a_who) { return a_who + Guid.NewGuid().ToString("N").Substring(0, 6); }

    static int Code(string a_signIn, string a_nick)
    {
        // Registers the player, reads the invite code, and disposes the session so the next player
        // can join.
        using (Join(a_signIn, a_nick)) return UserProfileManager.Ins.InviteCode;
    }

    /// <summary>
    /// As the tests use them, tab 0 holds friends, 1 invites received, 2 invites sent, and 3
    /// suggested players or search results.
    /// </summary>
    static List<FriendPacket> Tab(int a_tab) { return GameHost.Find<FriendManager>().ReuseViews[a_tab].m_list; }

    static List<GiftPacket> Gifts { get { return GiftManager.Ins.GetGifts(); } }

    // The test's own call: a custom gift of those CustomGiftType entries in the player's mailbox.
    static void Gift(string a_user, string a_type, string a_index, string a_count)
    {
        // type, index and count are JSON arrays inserted as written, so one gift could hold
        // several entries.
        GameHost.Post("route/", new Dictionary<string, string> { ["protocol"] = "TestGift",
            ["json"] = "{\"user\":\"" + a_user + "\",\"type\":" + a_type + ",\"index\":" + a_index + ",\"count\":" + a_count + "}" });
    }

    // The warning box shows (and is closed for the next one).
    static bool Warned()
    {
        // Finds the panel by name under the UI root. Hiding it means the next call sees only a new
        // warning.
        Transform box = GameObject.Find("UI Root").transform.Find("Warning_Pannel_Dynamic");
        bool shown = box != null && box.gameObject.activeSelf;
        if (shown) box.gameObject.SetActive(false);
        return shown;
    }

    // What the game logs while the commands and a second of frames run (a post logs "Post <request>").
    static string Log(GameHost a_game, string a_commands)
    {
        var log = new StringWriter();
        TextWriter was = Console.Out;
        Console.SetOut(log);
        try { a_game.Run(a_commands); a_game.Frames(1); }
        finally { Console.SetOut(was); }
        return log.ToString();
    }

    [Fact]
    public void FriendsInviteAcceptAndGift()
    {
        string ann = Name("ann"), bob = Name("bob");
        int annCode = Code(ann, "Ann");
        using (var game = Join(bob, "Bob"))
        {
            // Bob's suggestions already hold Ann with no relation, and the first row's button
            // reads Add friend.
            Assert.Contains(Tab(3), f => f.id == annCode && f.name == "Ann" && f.state == (int)FriendState.NONE);
            Assert.Equal("Add friend", GameHost.Find<FriendManager>().ReuseViews[3].m_items[0].GetComponent<FriendUnit>().labelSingle.label.text);
            // The search takes the code as nine digits, zero-padded.
            game.Run("call FriendManager OnSearch " + annCode.ToString("D9"));
            Assert.True(game.WaitFor(() => Tab(3).Count == 1 && Tab(3)[0].id == annCode));
            // On a suggested player, accept sends an invite: Ann moves to sent invites and leaves
            // the suggestions.
            game.Run("call FriendManager OnAccept " + annCode);
            Assert.True(game.WaitFor(() => Tab(2).Exists(f => f.id == annCode && f.state == (int)FriendState.INVITING) && Tab(3).Count == 0));
        }
        using (var game = Join(ann))
        {
            // Logging in again, Ann finds Bob's invite among those received.
            Assert.Equal("Bob", Tab(1).Single().name);
            game.Run("call FriendManager OnAccept " + Tab(1)[0].id);
            // Accepting makes them friends. The new friend row starts with gifted set, and
            // send-all-gift clears it.
            Assert.True(game.WaitFor(() => Tab(0).Count == 1 && Tab(0)[0].gifted && Tab(1).Count == 0));
            Assert.Equal(1, GameHost.Find<FriendManager>().curCount.Number);
            game.Run("call FriendManager OnSendAllGift");
            Assert.True(game.WaitFor(() => !Tab(0)[0].gifted));
        }
        using (var game = Join(bob))
        {
            // Opening the friend panel and the mailbox reloads both lists from the server.
            game.Run("call MainUIAnimTrigger OpenFriend\ncall FriendManager OnEnterPanel\ncall MainUIAnimTrigger OpenMailBox\ncall MailManager OnEnter");
            Assert.Equal(annCode, Tab(0).Single().id);
            // The cap shown is the formula's value for rank 1.
            Assert.Equal(Formula.MaxFriendByRank(1), GameHost.Find<FriendManager>().maxCount.Number);
            GiftPacket gift = Gifts.Single();
            // The one mail is Ann's gift: its icon field carries her invite code, and its type is
            // the friend gift.
            Assert.Equal((annCode, (int)GiftType.FRIEND), (gift.icon, gift.type[0]));
            Assert.Single(GameHost.Find<MailManager>().ReuseViews[(int)GiftType.FRIEND].m_list);
        }
    }

    [Fact]
    public void InviteCancelRejectAndDelete()
    {
        string ann = Name("ann"), cat = Name("cat"), bob = Name("bob");
        int annCode = Code(ann, "Ann"), catCode = Code(cat, "Cat");
        using (var game = Join(bob, "Bob"))
        {
            // Bob invites Ann and Cat, then cancels, which clears every sent invite at once and
            // puts Cat back among suggestions.
            game.Run("call FriendManager OnAccept " + annCode + "\ncall FriendManager OnAccept " + catCode);
            Assert.True(game.WaitFor(() => Tab(2).Count == 2));
            game.Run("call FriendManager OnCancelInviteSure");
            Assert.True(game.WaitFor(() => Tab(2).Count == 0 && Tab(3).Exists(f => f.id == catCode)));
            // Both are invited again for the steps below.
            game.Run("call FriendManager OnAccept " + annCode + "\ncall FriendManager OnAccept " + catCode);
            Assert.True(game.WaitFor(() => Tab(2).Count == 2));
        }
        using (var game = Join(ann))
        {
            // On a friend's row the accept button sends that friend a gift.
            int bobCode = Tab(1).Single().id;
            // The first accept makes Bob a friend; the second, now on his friend row, sends him a
            // gift and clears gifted.
            game.Run("call FriendManager OnAccept " + bobCode);
            Assert.True(game.WaitFor(() => Tab(0).Count == 1 && Tab(0)[0].gifted));
            game.Run("call FriendManager OnAccept " + bobCode);
            Assert.True(game.WaitFor(() => !Tab(0)[0].gifted));
        }
        using (var game = Join(cat))
        {
            // Cat rejects Bob's invite, which only empties her received list.
            game.Run("call FriendManager OnReject " + Tab(1).Single().id);
            Assert.True(game.WaitFor(() => Tab(1).Count == 0));
        }
        using (var game = Join(bob))
        {
            // Bob sees Ann as a friend, has no sent invites left since Cat rejected hers, and has
            // Ann's gift in his mail.
            Assert.Equal(annCode, Tab(0).Single().id);
            Assert.Empty(Tab(2));
            Assert.Equal(annCode, Gifts.Single().icon);
            // Rejecting a friend asks first; only "OK" deletes.
            game.Run("call FriendManager OnReject " + annCode);
            Assert.True(GameHost.Find<FriendManager>().deleteWindow.activeSelf);
            // Confirming the delete moves Ann back to Bob's suggestions.
            game.Run("call FriendManager OnDelete OK");
            Assert.True(game.WaitFor(() => Tab(0).Count == 0 && Tab(3).Exists(f => f.id == annCode)));
        }
        // The delete holds on Ann's side too: her friend list is empty.
        using (var game = Join(ann)) Assert.Empty(Tab(0));
    }

    [Fact]
    public void UnknownCodeAndGiftWithoutFriendsWarn()
    {
        using var game = Join(Name("eve"), "Eve");
        // No player has code zero, so the search warns and leaves the results empty.
        game.Run("call FriendManager OnSearch 000000000");
        Assert.True(game.WaitFor(Warned));
        Assert.Empty(Tab(3));
        // With no friends, send-all warns and posts nothing.
        Assert.DoesNotContain("Post ", Log(game, "call FriendManager OnSendAllGift"));
        Assert.True(Warned());
    }

    [Fact]
    public void InvitesStopAtTheirMaximum()
    {
        // Players the server knows, registered by their own posts.
        var codes = Enumerable.Range(0, Define.FRIEND_INVITE_MAX + 1).Select(i => (int)System.Text.Json.Nodes.JsonNode.Parse(GameHost.Post("route/", new Dictionary<string, string>
            { ["protocol"] = "SimpleRegisterRequest", ["json"] = "{\"user_id\":\"" + Name("p") + "\",\"nickname\":\"P" + i + "\"}" }))["inviteCode"]).ToList();
        using var game = Join(Name("gus"), "Gus");
        // Gus invites exactly the maximum, and each invite is waited on until it shows as sent.
        foreach (int code in codes.Take(Define.FRIEND_INVITE_MAX))
        {
            game.Run("call FriendManager OnAccept " + code);
            Assert.True(game.WaitFor(() => Tab(2).Exists(f => f.id == code)));
        }
        // The invite over the maximum is refused on the client: nothing is posted, a warning
        // shows, and the sent list stays at the maximum.
        Assert.DoesNotContain("Post ", Log(game, "call FriendManager OnAccept " + codes.Last()));
        Assert.True(Warned());
        Assert.Equal(Define.FRIEND_INVITE_MAX, Tab(2).Count);
    }

    [Fact]
    public void FacebookInviteCountsUpToTheMaximum()
    {
        string fay = Name("fay");
        using (var game = Join(fay, "Fay"))
        {
            // Two fewer than the maximum are picked. Choosing the platform warns before anything
            // is sent.
            Facebook.FB.Picked = Enumerable.Range(0, Define.FB_INVITE_MAX - 2).Select(i => "f" + i).ToArray();
            game.Run("call FriendManager OnPlatform FB");
            Assert.True(Warned());
            game.Run("call FriendManager FBProcessSure");
            Assert.True(game.WaitFor(Warned));
            // Three more would pass the maximum by one, yet the count ends at the maximum. If the
            // maximum were 10, 8 plus 3 would make 11, but the count reads 10.
            Facebook.FB.Picked = new[] { "a", "b", "c" };
            game.Run("call FriendManager FBProcessSure");
            Assert.True(game.WaitFor(Warned));
            // FB.Picked is static and is cleared so later tests pick no one.
            Facebook.FB.Picked = new string[0];
        }
        // Logging in again reads the count back from the server.
        using (Join(fay)) Assert.Equal(Define.FB_INVITE_MAX, TempDataManager.Ins.m_fb_invite_count);
    }

    [Fact]
    public void MailTakeCoinOneAndAll()
    {
        string cat = Name("cat");
        // Registers Cat and ends the session, so the gifts go to a known player's mail.
        using (Join(cat, "Cat")) { }
        // Type 1 gives count cards of the index, type 0 here gives 500 game coins, and type 4
        // names gift template 3. The last gift holds two cards.
        Gift(cat, "[1]", "[2]", "[1]");
        Gift(cat, "[0]", "[1]", "[500]");
        Gift(cat, "[4]", "[3]", "[1]");
        Gift(cat, "[1]", "[1]", "[2]");
        using (var game = Join(cat))
        {
            Assert.Equal(4, GameHost.Find<MailManager>().ReuseViews[0].m_list.Count);
            int coins = UserProfileManager.Ins.GetCoin(CoinDef.GAME), cards = CardManager.Ins.GetCards().Count;
            // Takes only the gift with index 2, which is the single card.
            game.Run("call MailManager OnTake true " + Gifts.Find(g => g.index[0] == 2).id);
            Assert.True(game.WaitFor(() => Gifts.Count == 3 && CardManager.Ins.GetCards().Count == cards + 1));
            // The coin gift and the gift template of coins only (GiftTemplate 3: 500 game coins).
            game.Run("call MailManager OnTakeCoin");
            // One gift is left, the two-card one, because take-coin skips card gifts.
            Assert.True(game.WaitFor(() => Gifts.Count == 1 && UserProfileManager.Ins.GetCoin(CoinDef.GAME) == coins + 1000));
        }
        // A new login reloads the mail from the server.
        using var again = Join(cat);
        int had = CardManager.Ins.GetCards().Count;
        Assert.Single(Gifts);
        // Take-all claims the last gift of two cards, and the empty-mail view shows.
        again.Run("call MailManager OnTakeAll");
        Assert.True(again.WaitFor(() => Gifts.Count == 0 && CardManager.Ins.GetCards().Count == had + 2));
        Assert.True(GameHost.Find<MailManager>().NoMail.activeSelf);
    }

    [Fact]
    public void FullCardStorageStopsTheClaim()
    {
        string dan = Name("dan");
        using (Join(dan, "Dan")) { }
        // Two gifts of 25 cards each.
        Gift(dan, "[1]", "[1]", "[25]");
        Gift(dan, "[1]", "[1]", "[25]");
        using var game = Join(dan);
        int cards = CardManager.Ins.GetCards().Count;
        // Together the two gifts overflow the card storage: the take-all warns and sends nothing.
        Assert.DoesNotContain("Post ", Log(game, "call MailManager OnTakeAll"));
        Assert.True(Warned());
        Assert.Equal(2, Gifts.Count);
        // One alone fits, adding 25 cards. After that the second no longer fits and warns.
        game.Run("call MailManager OnTake true " + Gifts[0].id);
        Assert.True(game.WaitFor(() => Gifts.Count == 1 && CardManager.Ins.GetCards().Count == cards + 25));
        game.Run("call MailManager OnTake true " + Gifts[0].id);
        Assert.True(Warned());
    }

    [Fact]
    public void FullWeaponStorageStopsTheClaim()
    {
        string eve = Name("eve");
        using (Join(eve, "Eve")) { }
        // Type 2 is weapons: one more than the default storage size.
        Gift(eve, "[2]", "[1]", "[" + (Define.WEAPON_SIZE_DEFAULT + 1) + "]");
        using var game = Join(eve);
        // One gift of more weapons than the storage holds: the take warns and sends nothing.
        Assert.DoesNotContain("Post ", Log(game, "call MailManager OnTake true " + Gifts[0].id));
        Assert.True(Warned());
        Assert.Single(Gifts);
    }
}
