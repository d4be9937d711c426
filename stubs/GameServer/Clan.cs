// Clans (guilds). The guilds live beside the players; a player's id in them is its invite
// code. Create (GameConfig's ClanCreateNeedLevel and ClanCreateCost), search by a clan's or a
// player's code, recommend, apply (FREE and PASSWORD join at once, VERIFY waits for a leader, CLOSE
// takes nobody; ClanMaxApply, ClanReapplySeconds), cancel, settings, level up (the hall by
// ClanLevelGap up to ClanMaxLevel, the other buildings by ClanBuildGap up to ClanMaxBuild), verify,
// kick, transfer, leave, replace an absent leader (ClanReplaceDays) and donate (ClanMissionTemplate
// DONATE, ClanMaxDonateTime a player). Each change writes a fixed-width system line in the chat
// (Chat.cs), and the answer carries the chat newer than the request's chatVer; a join gives the chat before
// the membership, as the timed poll starts with the membership and asks from the chat it holds.
using System.Text;
using System.Text.Json.Nodes;

class Guild
{
    public int id, level, code, invite, leader, money, chatVer;
    public string name, info_out, info_in, password = "", createDate, creater;
    public List<int> subs = new List<int>(), sub = new List<int> { 0, 0, 0 }, members = new List<int>(), applies = new List<int>();
    public List<ChatLine> chat = new List<ChatLine>();
}

partial class Player
{
    // Guild id (0: none), guilds applied to, ClanMemberStatus, dedication, uses by ClanBuildType.
    public int Guild, GuildStatus, DedWeek, DedTotal;
    public List<int> GuildApply = new List<int>(), ClanUse = new List<int> { 0, 0, 0 };
    public string LeaveDate = "";
    public DateTime Seen = DateTime.Now; // the last clan or chat request
}

static partial class Game
{
    const int FREE = 0, VERIFY = 1, PASSWORD = 2, CLOSE = 3, INAPPLY = 1, REJECT = 2, NORMAL = 3, KICK = 4;
    static readonly Dictionary<int, Guild> guilds = new Dictionary<int, Guild>();
    static int lastGuild;

    static partial void Clan()
    {
        OnGuild("QueryGuildCheckSumRequest", (c, g) =>
        {
            return new { checksum1 = g == null ? "noGuild" : Sum(GuildJson(g, c.P)), checksum2 = g == null ? "noGuild" : Sum(ResourceJson(g)), checksum3 = Sum(SelfJson(c.P)) };
        });
        OnGuild("QueryGuildTotalRequest", (c, g) => g == null ? Multi(SelfReply(c.P), Ok("QueryTotalGuildResponse", new { hasGuild = false }))
            : Multi(SelfReply(c.P), GuildReply(g, c.P), MembersReply(g), AppliesReply(g, c.P), Ok("QueryTotalGuildResponse", new { hasGuild = true })));
        OnGuild("QueryGuildResourceRequest", (c, g) => g == null ? Error(20, "no guild") : new { resource = new { g.money, g.sub } });
        OnGuild("QueryGuildSelfRequest", (c, g) => SelfReply(c.P));
        OnGuild("QueryGuildMembersRequest", (c, g) => g == null ? Error(20, "no guild") : Multi(MembersReply(g), AppliesReply(g, c.P)));
        OnGuild("QueryGuildMembersSingleRequest", (c, g) =>
        {
            int id = c.I("target");
            return Ok("QueryMemberInfoSingleResponse", g != null && g.members.Contains(id) ? new { member = MemberOf(id), delete = 0 } : (object)new { delete = id });
        });
        OnGuild("QueryRecommendGuildRequest", (c, g) => RecommendFor(c.P));
        OnGuild("SearchGuildRequest", (c, g) =>
        {
            int code = c.I("code");
            int id = c.J["byGuild"]?.GetValue<bool>() == true ? guilds.Values.FirstOrDefault(x => x.code == code)?.id ?? 0 : PlayerOf(code)?.Guild ?? 0;
            return PublicReply(guilds.Values.Where(x => x.id == id));
        });
        OnGuild("CreateGuildRequest", (c, g) =>
        {
            Player p = c.P;
            var cost = ClanCosts();
            string name = c.S("name") ?? "";
            if (g != null) return Error(21, "already in a guild");
            if (name.Length == 0) return Error(22, "no name");
            if (p.Rank < ClanConfig("ClanCreateNeedLevel") || cost.Any(k => p.Coin[CoinKeys[k.coin]] < k.value)) return Error(23, "conditions not met");
            foreach (var k in cost) AddCoin(p, k.coin, -k.value);
            int code;
            do code = System.Random.Shared.Next(100000000, 1000000000); while (guilds.Values.Any(x => x.code == code));
            g = new Guild { id = ++lastGuild, name = name, code = code, invite = c.I("invite_type"), info_out = c.S("info") ?? "",
                info_in = "", password = Secret(c, "password") ?? "", createDate = Now(), creater = p.Nickname, leader = p.InviteCode };
            guilds[g.id] = g;
            Join(g, p);
            AddLine(g, "001", p.Nickname, name);
            return Multi(ChatReply(g, 0), SelfReply(p), GuildReply(g, p), MembersReply(g), AppliesReply(g, p), Ok("SyncParamResponse", Param(p)));
        });
        OnGuild("ApplyGuildRequest", (c, g) =>
        {
            Player p = c.P;
            guilds.TryGetValue(c.I("guildid"), out Guild to);
            if (g != null || to == null) return Error(24, "cannot apply");
            if (DateTime.TryParse(p.LeaveDate, out DateTime left) && (DateTime.Now - left).TotalSeconds < ClanConfig("ClanReapplySeconds")) return Error(25, "too soon after leaving");
            if (to.invite == CLOSE || to.members.Count >= MaxMembers(to)) return Error(26, "the guild takes nobody now");
            if (to.invite == PASSWORD && Secret(c, "password") != to.password) return Error(27, "wrong password");
            if (to.invite == VERIFY)
            {
                if (p.GuildApply.Count >= ClanConfig("ClanMaxApply")) return Error(28, "too many applications");
                if (!to.applies.Contains(p.InviteCode)) { to.applies.Add(p.InviteCode); p.GuildApply.Add(to.id); }
                p.GuildStatus = INAPPLY;
                return Multi(SelfReply(p), RecommendFor(p));
            }
            Join(to, p);
            AddLine(to, "007", p.Nickname, p.InviteCode.ToString());
            return Multi(ChatReply(to, 0), SelfReply(p), GuildReply(to, p), MembersReply(to), AppliesReply(to, p));
        });
        OnGuild("CancelApplyGuildRequest", (c, g) =>
        {
            Unapply(c.P, c.I("guildid"));
            return Multi(SelfReply(c.P), RecommendFor(c.P));
        });
        // The leader's and sub-leaders' actions.
        OnLeader("ChangeGuildSettingRequest", (c, g) =>
        {
            string value = c.S("value") ?? "";
            int type = c.I("type");
            if (type == 0)
            {
                string password = Secret(c, "value2") ?? "";
                if (!int.TryParse(value, out int invite) || invite < FREE || invite > CLOSE || invite == PASSWORD && password.Length == 0) return Error(29, "bad invite setting");
                g.invite = invite;
                g.password = invite == PASSWORD ? password : "";
            }
            else if (type == 1) g.info_in = value;
            else g.info_out = value;
            AddLine(g, "002", c.P.Nickname, type.ToString());
            return Multi(GuildReply(g, c.P), ChatReply(g, c.I("chatVer")));
        });
        OnLeader("LevelupGuildBuildRequest", (c, g) =>
        {
            int type = c.I("type"), b = type - 1, level = type == 0 ? g.level : g.sub[b];
            var gaps = Config?["ClanBuildGap"]?[Math.Max(b, 0)]?["list"]?.AsArray();
            int cost = type == 0 ? ClanConfigAt("ClanLevelGap", level) : gaps == null || gaps.Count == 0 ? 0 : (int)gaps[Math.Min(level, gaps.Count - 1)]["x"];
            if (level >= ClanConfig(type == 0 ? "ClanMaxLevel" : "ClanMaxBuild") || g.money < cost) return Error(30, "cannot level up");
            g.money -= cost;
            if (type == 0) g.level++; else g.sub[b]++;
            AddLine(g, "003", c.P.Nickname, type.ToString(), (level + 2).ToString());
            return Multi(GuildReply(g, c.P), ChatReply(g, c.I("chatVer")));
        });
        OnLeader("VerifyGuildMemberRequest", (c, g) =>
        {
            int id = c.I("target");
            Player t = PlayerOf(id);
            if (t == null || !g.applies.Contains(id)) return Error(31, "no such application");
            bool accept = c.J["bVerify"]?.GetValue<bool>() == true;
            if (accept && (t.Guild != 0 || g.members.Count >= MaxMembers(g))) return Error(32, "cannot take this player");
            Unapply(t, g.id);
            if (accept)
            {
                Join(g, t);
                AddLine(g, "007", t.Nickname, id.ToString());
            }
            else if (t.GuildApply.Count == 0) t.GuildStatus = REJECT;
            return Multi(GuildReply(g, c.P), MembersReply(g), AppliesReply(g, c.P), ChatReply(g, c.I("chatVer")));
        });
        OnLeader("KickGuildMemberRequest", (c, g) =>
        {
            int id = c.I("target");
            if (Secret(c, "verify") != g.members.Count.ToString()) return Error(8, "verify mismatch");
            if (!g.members.Contains(id) || id == g.leader || g.subs.Contains(id)) return Error(33, "cannot kick");
            Player t = PlayerOf(id);
            Leave(g, t);
            t.GuildStatus = KICK;
            AddLine(g, "009", c.P.Nickname, t.Nickname, id.ToString());
            return Multi(GuildReply(g, c.P), MembersReply(g), ChatReply(g, c.I("chatVer")));
        });
        OnLeader("TransferGuildRequest", (c, g) =>
        {
            int id = c.I("target"), type = c.I("type");
            if (Secret(c, "verify") != g.members.Count.ToString()) return Error(8, "verify mismatch");
            if (g.leader != c.P.InviteCode || id == g.leader || !g.members.Contains(id)) return Error(34, "cannot transfer");
            if (type == 0) { g.leader = id; g.subs.Remove(id); }
            else if (type == 1) { if (!g.subs.Contains(id)) g.subs.Add(id); }
            else g.subs.Remove(id);
            AddLine(g, "010", c.P.Nickname, type.ToString(), id.ToString());
            return Multi(GuildReply(g, c.P), MembersReply(g), ChatReply(g, c.I("chatVer")));
        }, true);
        OnGuild("ReplaceGuildRequest", (c, g) =>
        {
            Player p = c.P, leader = g == null ? null : PlayerOf(g.leader);
            if (leader == null || leader == p || (DateTime.Now - leader.Seen).TotalDays < ClanConfig("ClanReplaceDays")) return Error(35, "cannot replace the leader");
            g.leader = p.InviteCode;
            g.subs.Remove(p.InviteCode);
            AddLine(g, "010", p.Nickname, "0", p.InviteCode.ToString());
            return Multi(SelfReply(p), GuildReply(g, p), MembersReply(g), ChatReply(g, c.I("chatVer")));
        });
        // The leader leaves only when alone, which ends the guild.
        OnGuild("LeaveGuildRequest", (c, g) =>
        {
            Player p = c.P;
            if (g == null) return Error(20, "no guild");
            if (Secret(c, "verify") != p.DedTotal.ToString()) return Error(8, "verify mismatch");
            if (g.leader == p.InviteCode && g.members.Count > 1) return Error(36, "the leader leaves last");
            Leave(g, p);
            p.GuildStatus = 0;
            if (g.members.Count == 0) guilds.Remove(g.id);
            else AddLine(g, "008", p.Nickname, p.InviteCode.ToString());
            return Multi(SelfReply(p), Ok("QueryTotalGuildResponse", new { hasGuild = false }));
        });
        OnGuild("DonateRequest", (c, g) =>
        {
            Player p = c.P;
            JsonNode t = Template("ClanMissionTemplate", c.I("id")), need = t?["m_needItem"]?[0];
            int coin = EnumOf(need?["itemType"], new[] { "ITEM", "CHAR", "WEAPON", "COIN", "TP", "STAGE", "SHOP" }) == 6 ? 2 : 1, count = (int?)need?["count"] ?? 0;
            if (g == null || t == null || EnumOf(t["m_clanMissionType"], new[] { "DONATE" }) != 0 || p.ClanUse[2] >= ClanConfig("ClanMaxDonateTime")
                || p.Coin[CoinKeys[coin]] < count) return Ok("ClanDonateResponse", new { success = false });
            int money = (int?)t["m_clanMoney"] ?? 0;
            AddCoin(p, coin, -count);
            AddCoin(p, 7, (int?)t["m_clanPoint"] ?? 0);
            g.money += money;
            p.DedWeek += money;
            p.DedTotal += money;
            p.ClanUse[2]++;
            AddLine(g, "004", p.Nickname, money.ToString());
            return Multi(SelfReply(p), Ok("QueryGuildResourceResponse", new { resource = new { g.money, g.sub } }), ChatReply(g, c.I("chatVer")),
                Ok("SyncParamResponse", Param(p)), Ok("ClanDonateResponse", new { success = true }));
        });
    }

    // A handler given the player's guild (null when none); each marks the player as seen.
    static void OnGuild(string request, Func<Ctx, Guild, object> f)
    {
        On(request, c =>
        {
            c.P.Seen = DateTime.Now;
            guilds.TryGetValue(c.P.Guild, out Guild g);
            return f(c, g);
        });
    }

    // Only for the guild's leader (or, unless masterOnly, a sub-leader).
    static void OnLeader(string request, Func<Ctx, Guild, object> f, bool masterOnly = false)
    {
        OnGuild(request, (c, g) => g == null || g.leader != c.P.InviteCode && (masterOnly || !g.subs.Contains(c.P.InviteCode)) ? Error(37, "not a leader") : f(c, g));
    }

    static Player PlayerOf(int id) { return players.Values.FirstOrDefault(x => x.InviteCode == id); }

    static int ClanConfig(string k) { return (int?)Config?[k] ?? 0; }

    static int ClanConfigAt(string k, int i) { var a = Config?[k]?.AsArray(); return a == null || a.Count == 0 ? 0 : (int)a[Math.Min(i, a.Count - 1)]; }

    static List<(int coin, int value)> ClanCosts()
    {
        return (Config?["ClanCreateCost"]?.AsArray() ?? new JsonArray()).Select(k => (EnumOf(k["m_coinType"], CoinNames), (int)k["m_value"])).ToList();
    }

    static int MaxMembers(Guild g) { return ClanConfig("ClanMaxBase") + g.level * 5; }

    static void Join(Guild g, Player p)
    {
        foreach (int id in p.GuildApply.ToList()) Unapply(p, id);
        g.members.Add(p.InviteCode);
        p.Guild = g.id;
        p.GuildStatus = NORMAL;
    }

    static void Leave(Guild g, Player p)
    {
        g.members.Remove(p.InviteCode);
        g.subs.Remove(p.InviteCode);
        p.Guild = 0;
        p.LeaveDate = Now();
    }

    static void Unapply(Player p, int guild)
    {
        if (guilds.TryGetValue(guild, out Guild g)) g.applies.Remove(p.InviteCode);
        p.GuildApply.Remove(guild);
        if (p.GuildApply.Count == 0 && p.GuildStatus == INAPPLY) p.GuildStatus = 0;
    }

    static int Permission(Guild g, Player p) { return g.leader == p.InviteCode ? 1 : g.subs.Contains(p.InviteCode) ? 2 : 0; }

    // QueryGuildInfoResponse: the guild (ClanGuildPacket) as this player sees it, and its resources.
    static Reply GuildReply(Guild g, Player p)
    {
        return Ok("QueryGuildInfoResponse", new
        {
            info = new { g.id, g.name, count = g.members.Count, g.info_out, g.info_in, g.level, g.code, invite_type = g.invite,
                password = g.password.Length == 0 ? "" : Encrypt(p.Key, g.password), g.createDate, g.creater, g.leader, sub_leaders = g.subs, permission = Permission(g, p) },
            resource = new { g.money, g.sub }
        });
    }

    static object SelfInfo(Player p)
    {
        return new { guild = p.Guild, guild_temp = 0, guild_temp_name = "", guild_apply = p.GuildApply, dedication_week = p.DedWeek, dedication_total = p.DedTotal,
            useCount = p.ClanUse, leave_date = p.LeaveDate, status = p.GuildStatus };
    }

    static Reply SelfReply(Player p) { return Ok("QuerySelfMemberInfoResponse", new { info = SelfInfo(p) }); }

    static object MemberOf(int id)
    {
        Player m = PlayerOf(id);
        return new { id, name = m.Nickname, rank = m.Rank, template = m.Cards.Find(k => k.id == m.UseCard)?.template ?? -1, sklv = 0,
            syncDate = m.Seen.ToString("yyyy-MM-dd HH:mm:ss"), dedication_week = m.DedWeek, dedication_total = m.DedTotal };
    }

    static Reply MembersReply(Guild g) { return Ok("QueryMemberInfoResponse", new { list = g.members.Select(MemberOf) }); }

    // The applications show to the leaders only.
    static Reply AppliesReply(Guild g, Player p)
    {
        return Ok("QueryApplyMemberInfoResponse", new { list = Permission(g, p) > 0 ? g.applies.Select(MemberOf) : new object[0] });
    }

    static Reply PublicReply(IEnumerable<Guild> list)
    {
        return Ok("QueryPublicGuildInfoResponse", new
        {
            list = list.Select(g =>
            {
                Player l = PlayerOf(g.leader);
                return new { g.id, g.name, count = g.members.Count, info = g.info_out, g.level, g.code, invite_type = g.invite, g.createDate,
                    leader_name = l.Nickname, leader_sync = l.Seen.ToString("yyyy-MM-dd HH:mm:ss"), leader_icon = l.Cards.Find(k => k.id == l.UseCard)?.template ?? 1 };
            }).ToList()
        });
    }

    // Up to ten guilds open to the player, and those it applied to.
    static Reply RecommendFor(Player p)
    {
        return PublicReply(guilds.Values.Where(x => x.id != p.Guild && (p.GuildApply.Contains(x.id) || x.invite != CLOSE && x.members.Count < MaxMembers(x))).Take(10));
    }

    // The client's checksum: MD5 of its JSON of the packet (field order, the escaping of
    // its JSON writer, non-ASCII as \uxxxx) with a space after every '":' and ','.
    static string Sum(string json) { return Content.Md5(Encoding.UTF8.GetBytes(json.Replace("\":", "\": ").Replace(",", ", "))); }

    static string Lit(string s)
    {
        var b = new StringBuilder("\"");
        foreach (char ch in s ?? "")
        {
            if (ch == '"' || ch == '\\') b.Append('\\').Append(ch);
            else if (ch == '\n') b.Append("\\n");
            else if (ch == '\r') b.Append("\\r");
            else if (ch == '\t') b.Append("\\t");
            else if (ch == '\b') b.Append("\\b");
            else if (ch == '\f') b.Append("\\f");
            else if (ch >= 32 && ch <= 126) b.Append(ch);
            else b.Append("\\u").Append(((int)ch).ToString("x4"));
        }
        return b.Append('"').ToString();
    }

    static string GuildJson(Guild g, Player p)
    {
        return "{\"id\":" + g.id + ",\"name\":" + Lit(g.name) + ",\"count\":" + g.members.Count + ",\"info_out\":" + Lit(g.info_out) + ",\"info_in\":" + Lit(g.info_in)
            + ",\"level\":" + g.level + ",\"code\":" + g.code + ",\"invite_type\":" + g.invite + ",\"password\":" + Lit(g.password) + ",\"createDate\":" + Lit(g.createDate)
            + ",\"creater\":" + Lit(g.creater) + ",\"leader\":" + g.leader + ",\"sub_leaders\":[" + string.Join(",", g.subs) + "],\"permission\":" + Permission(g, p) + "}";
    }

    static string ResourceJson(Guild g) { return "{\"money\":" + g.money + ",\"sub\":[" + string.Join(",", g.sub) + "]}"; }

    static string SelfJson(Player p)
    {
        return "{\"guild\":" + p.Guild + ",\"guild_temp\":0,\"guild_temp_name\":\"\",\"guild_apply\":[" + string.Join(",", p.GuildApply) + "],\"dedication_week\":" + p.DedWeek
            + ",\"dedication_total\":" + p.DedTotal + ",\"useCount\":[" + string.Join(",", p.ClanUse) + "],\"leave_date\":" + Lit(p.LeaveDate) + ",\"status\":" + p.GuildStatus + "}";
    }
}
