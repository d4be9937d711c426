// Friends. A player's id on the friend screens is the invite code. Each relation is held on
// both sides: an invite makes the inviter INVITING and the other INVITED, an accept makes both
// ACCEPT, state 0 (reject, delete, cancel) drops it on both sides; a change raises both players'
// friend version. A friend can be sent one gift a day: the friend gift (GiftTemplate
// FRIEND_GIFT_ID) goes to their mailbox. Facebook invites count up to FB_INVITE_MAX.
static partial class Game
{
    const int FRIEND = 2, NONE = 0, INVITING = 1, INVITED = 2, ACCEPT = 3, FRIEND_GIFT_ID = 1, FB_INVITE_MAX = 30, RECOMMEND = 10;

    static partial void Friends()
    {
        // The login's sync asks for the list: that is the player's last login.
        On("FriendListRequest", c =>
        {
            c.P.LastLogin = Now();
            return new { list = c.P.Friends.Select(kv => CompressFriend(FriendOf(c.P, kv.Key))) };
        });
        // target.id 0 when no other player has that invite code.
        On("FriendSearchRequest", c =>
        {
            Player q = players.Values.FirstOrDefault(x => x.InviteCode == c.I("intviteCode") && x != c.P);
            return new { target = q == null ? new FriendPacket() : FriendOf(c.P, q) };
        });
        // Other players with no relation yet, the last logged in first.
        On("FriendRecommendRequest", c => new
        {
            list = players.Values.Where(q => q != c.P && !c.P.Friends.ContainsKey(q))
                .OrderByDescending(q => q.LastLogin ?? q.RegisterDate).Take(RECOMMEND).Select(q => FriendOf(c.P, q))
        });
        On("FriendStateRequest", c =>
        {
            int id = (int?)c.J["target"]?["id"] ?? 0, state = (int?)c.J["target"]?["state"] ?? -1;
            Player q = players.Values.FirstOrDefault(x => x.InviteCode == id && x != c.P);
            if (q == null) return Error(20, "no such player");
            int now = c.P.Friends.TryGetValue(q, out Relation r) ? r.State : NONE;
            if (state == NONE && now != NONE) { c.P.Friends.Remove(q); q.Friends.Remove(c.P); }
            else if (state == INVITING && now == NONE) { c.P.Friends[q] = new Relation { State = INVITING }; q.Friends[c.P] = new Relation { State = INVITED }; }
            else if (state == ACCEPT && now == INVITED) c.P.Friends[q].State = q.Friends[c.P].State = ACCEPT;
            else return new { target = FriendOf(c.P, q) };
            c.P.Ver[FRIEND]++;
            q.Ver[FRIEND]++;
            return new { target = FriendOf(c.P, q) };
        });
        // Sends to each listed friend who can take one today; answers the count and each friend's
        // new state (no gift left today).
        On("FriendGiftRequest", c =>
        {
            List<int> ids = c.L("targetIDs");
            var to = c.P.Friends.Where(kv => kv.Value.State == ACCEPT && kv.Value.GiftDate != Today() && ids.Contains(kv.Key.InviteCode))
                .Select(kv => kv.Key).ToList();
            foreach (Player q in to)
            {
                c.P.Friends[q].GiftDate = Today();
                AddGift(q, 1, FRIEND_GIFT_ID, c.P.InviteCode);
            }
            if (to.Count > 0) c.P.Ver[FRIEND]++;
            return Multi(to.Select(q => Ok("FriendStateResponse", new { target = FriendOf(c.P, q) }))
                .Prepend(Ok("FriendGiftResponse", new { count = to.Count })).ToArray());
        });
        On("QueryFBRequest", c => new { fb = c.P.FbInvites });
        On("FBInviteRequest", c =>
        {
            int n = Math.Clamp(c.I("count"), 0, FB_INVITE_MAX - c.P.FbInvites);
            c.P.FbInvites += n;
            return new { count = n };
        });
    }

    static string Today() { return DateTime.Now.ToString("yyyy-MM-dd"); }

    // q as p sees it: FriendPacket's fields; the leader card gives template and skill level.
    static FriendPacket FriendOf(Player p, Player q)
    {
        p.Friends.TryGetValue(q, out Relation r);
        Card lead = q.Cards.Find(k => k.id == q.UseCard);
        return new FriendPacket
        {
            id = q.InviteCode, name = q.Nickname, state = r?.State ?? NONE, rank = q.Rank, template = lead?.template ?? -1, sklv = lead?.sklv ?? 0,
            syncdate = q.LastLogin ?? q.RegisterDate, gifted = r?.State == ACCEPT && r.GiftDate != Today(),
            lastUseDate = r?.UseDate ?? "", usedTime = r?.Used ?? 0, lastLoginDate = q.LastLogin ?? q.RegisterDate
        };
    }

    // CompressFriendPacket: numbers in c, strings in d, in ParseFromCompress's order.
    static object CompressFriend(FriendPacket f)
    {
        return new { c = new[] { f.id, f.state, f.rank, f.template, f.sklv, f.gifted ? 1 : 0, f.usedTime }, d = new[] { f.name, f.syncdate, f.lastUseDate, f.lastLoginDate } };
    }
}

class FriendPacket
{
    public int id;
    public string name = "";
    public int state, rank, template, sklv;
    public string syncdate = "";
    public bool gifted;
    public string lastUseDate = "";
    public int usedTime;
    public string lastLoginDate = "";
}

// One side of a relation: its state, the day a gift was last sent, the last use as a helper.
class Relation
{
    public int State, Used;
    public string GiftDate = "", UseDate = "";
}

partial class Player
{
    public Dictionary<Player, Relation> Friends = new Dictionary<Player, Relation>();
    public string LastLogin;
    public int FbInvites;
}
