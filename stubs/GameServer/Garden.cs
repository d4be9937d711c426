// The garden: the base house (Level) and three sites (garden, orchard, archeology) with their
// level, exp, uses and feedback date; gardens of a GardenTemplate planted with m_member cards.
// Build: the first site is free, later ones cost GameConfig's GardenNewCost (BUILD items by value
// 0, 1, 2) and GARDEN_BUILD_COST coins; the base house costs GardenLevelUpCost[Level]. A crop takes
// one of the site's GardenCapacity[Level] uses; the gain (before m_useMinute only for
// GARDEN_REFRESH_COST shop coins) gives m_itemCount of the template's item and m_exp site exp
// (levels at GardenExpNeed), freeing the cards; a reset gives the uses back (the first free, then
// GARDEN_RESET_COST shop coins); feedback pays the site's level in shop coins every FEEDBACK_HOUR.
using System.Text.Json.Nodes;

class GardenPlot
{
    public int template;
    public List<int> member;
    public string startDate;
}

partial class Player
{
    public int GardenLevel, GardenRefresh;
    public int[] SubLevel = new int[3], SubExp = new int[3], UseCount = new int[3];
    public DateTime[] Feedback = new DateTime[3];
    public List<GardenPlot> Gardens = new List<GardenPlot>();
}

static partial class Game
{
    const int IN_GARDEN = 0x10, GARDEN_BUILD_COST = 1000, GARDEN_REFRESH_COST = 5, GARDEN_RESET_COST = 5, MAX_GARDEN_LEVEL = 5, MAX_GARDEN_SUBLEVEL = 5, FEEDBACK_HOUR = 8, BUILD = 17;
    static readonly string[] GardenTypes = { "GARDEN", "ORCHARD", "ARCHEOLOGY" };

    static partial void Garden()
    {
        On("QueryGardenInfoRequest", c => GardenInfo(c.P));
        On("QueryGardenAllRequest", c => GardenAll(c.P));
        On("QueryGardenCheckSumRequest", c =>
        {
            string j = System.Text.Json.JsonSerializer.Serialize(new { SVN = c.P.Ver[GARDEN], list = c.P.Gardens }, opts).Replace("\":", "\": ").Replace(",", ", ");
            return new { checksum = Content.Md5(System.Text.Encoding.UTF8.GetBytes(j)) };
        });
        // type -1: the base house; 0..2: a site.
        On("GardenLevelUpRequest", c =>
        {
            Player p = c.P;
            int type = c.I("type");
            bool first = p.SubLevel.All(l => l == 0);
            JsonNode cost = type < 0 ? Config?["GardenLevelUpCost"]?[p.GardenLevel] : first ? null : Config?["GardenNewCost"];
            int coins = type < 0 || first ? 0 : GARDEN_BUILD_COST;
            var need = new[] { "x", "y", "z" }.Select((k, i) => (id: BuildItem(i), n: (int?)cost?[k] ?? 0)).Where(x => x.n > 0).ToList();
            if (type < -1 || type > 2 || (type < 0 ? p.GardenLevel >= MAX_GARDEN_LEVEL : p.SubLevel[type] > 0) || p.Coin["GameCoin"] < coins
                || need.Any(x => p.Items.GetValueOrDefault(x.id) < x.n))
                return Error(15, "cannot build");
            foreach (var x in need) AddItem(p, x.id, -x.n);
            p.Coin["GameCoin"] -= coins;
            if (type < 0) p.GardenLevel++;
            else { p.SubLevel[type] = 1; p.SubExp[type] = At(ConfigList("GardenExpNeed", 100), 0); p.Feedback[type] = DateTime.Now; }
            p.Ver[GARDEN]++;
            p.Ver[PARAM]++;
            return Multi(GardenInfo(p), Ok("SyncParamResponse", Param(p)), ItemAll(p));
        });
        On("GardenCropRequest", c =>
        {
            Player p = c.P;
            JsonNode t = Template("GardenTemplate", c.I("template"));
            List<int> member = c.L("member");
            int type = t == null ? -1 : EnumOf(t["m_type"], GardenTypes);
            var cards = member.Distinct().Select(id => p.Cards.Find(k => k.id == id)).ToList();
            if (t == null || p.SubLevel[type] < Math.Max(1, (int?)t["m_level"] ?? 0) || p.Gardens.Exists(g => g.template == c.I("template"))
                || p.UseCount[type] >= Capacity(p, type) || cards.Count != ((int?)t["m_member"] ?? 0) || cards.Any(k => k == null || (k.flag & BUSY) != 0))
                return Error(16, "cannot crop");
            p.Gardens.Add(new GardenPlot { template = c.I("template"), member = member, startDate = Now() });
            p.Gardens.Sort((a, b) => a.template.CompareTo(b.template));
            p.UseCount[type]++;
            foreach (Card k in cards) k.flag |= IN_GARDEN;
            p.Ver[GARDEN]++;
            p.Ver[CARD]++;
            var replies = new List<Reply> { GardenReply(p, c.I("template")), GardenInfo(p), MissionValue(p, GARDENCROP, 1) };
            replies.AddRange(cards.Select(k => CardReply(p, k.id)));
            return Multi(replies.ToArray());
        });
        On("GardenGainRequest", c =>
        {
            Player p = c.P;
            JsonNode t = Template("GardenTemplate", c.I("template"));
            GardenPlot g = p.Gardens.Find(x => x.template == c.I("template"));
            if (t == null || g == null) return Ok("GardenGainResponse", new { success = false });
            bool early = (DateTime.Now - DateTime.Parse(g.startDate)).TotalMinutes < ((int?)t["m_useMinute"] ?? 0);
            if (early && (!(bool)c.J["VIP"] || p.Coin["ShopCoin"] < GARDEN_REFRESH_COST)) return Ok("GardenGainResponse", new { success = false });
            if (early) p.Coin["ShopCoin"] -= GARDEN_REFRESH_COST;
            int type = EnumOf(t["m_type"], GardenTypes);
            AddItem(p, (int)t["m_bindtemplate"]["ID"], (int?)t["m_itemCount"] ?? 1);
            p.SubExp[type] += (int?)t["m_exp"] ?? 0;
            List<int> need = ConfigList("GardenExpNeed", 100);
            while (p.SubLevel[type] < MAX_GARDEN_SUBLEVEL && p.SubLevel[type] < need.Count && p.SubExp[type] >= need[p.SubLevel[type]]) p.SubLevel[type]++;
            p.Gardens.Remove(g);
            foreach (Card k in p.Cards.Where(k => g.member.Contains(k.id))) k.flag &= ~IN_GARDEN;
            p.Ver[GARDEN]++;
            p.Ver[CARD]++;
            p.Ver[PARAM]++;
            var replies = new List<Reply> { Ok("GardenGainResponse", new { success = true }), GardenReply(p, g.template), GardenInfo(p) };
            replies.AddRange(g.member.Select(id => CardReply(p, id)));
            replies.Add(Ok("SyncParamResponse", Param(p)));
            replies.Add(ItemAll(p));
            return Multi(replies.ToArray());
        });
        On("GardenResetRequest", c =>
        {
            Player p = c.P;
            int type = c.I("type");
            int cost = p.GardenRefresh >= 1 ? GARDEN_RESET_COST : 0;
            if (type < 0 || type > 2 || p.UseCount[type] == 0 || p.Coin["ShopCoin"] < cost) return Error(17, "cannot reset");
            p.Coin["ShopCoin"] -= cost;
            p.UseCount[type] = 0;
            p.GardenRefresh++;
            p.Ver[GARDEN]++;
            p.Ver[PARAM]++;
            return Multi(GardenInfo(p), Ok("SyncParamResponse", Param(p)));
        });
        On("GardenFeedBackRequest", c =>
        {
            Player p = c.P;
            int type = c.I("type");
            if (type < 0 || type > 2 || p.SubLevel[type] == 0 || (DateTime.Now - p.Feedback[type]).TotalHours <= FEEDBACK_HOUR) return Error(18, "no feedback yet");
            int count = p.SubLevel[type];
            p.Coin["ShopCoin"] += count;
            p.Feedback[type] = DateTime.Now;
            p.Ver[GARDEN]++;
            p.Ver[PARAM]++;
            return Multi(Ok("GardenFeedBackResponse", new { count }), GardenInfo(p), Ok("SyncParamResponse", Param(p)));
        });
        // A test's own call (protocol test/garden, no session; user, hours): moves the sites' feedback dates back.
        On("test/garden", c =>
        {
            if (!players.TryGetValue(c.S("user") ?? "", out Player p)) return Error(6, "no such player");
            for (int i = 0; i < 3; i++) if (p.Feedback[i] != default) p.Feedback[i] = p.Feedback[i].AddHours(-c.I("hours"));
            p.Ver[GARDEN]++;
            return new { success = true };
        }, true);
    }

    // The BUILD item of that value (0, 1, 2).
    static int BuildItem(int value)
    {
        return Templates("ItemTemplate").Values.FirstOrDefault(k => EnumOf(k["m_itemType"], ItemTypes) == BUILD && (int?)k["value"] == value)?["m_id"]?.GetValue<int>() ?? 0;
    }

    static int Capacity(Player p, int type)
    {
        JsonArray caps = Config?["GardenCapacity"]?.AsArray();
        return caps == null ? 0 : (int?)caps[Math.Min(p.GardenLevel, caps.Count - 1)][new[] { "x", "y", "z" }[type]] ?? 0;
    }

    static Reply GardenInfo(Player p)
    {
        string[] f = p.Feedback.Select(d => d == default ? "" : d.ToString("yyyy-MM-dd HH:mm:ss")).ToArray();
        return Ok("QueryGardenInfoResponse", new
        {
            SVN = p.Ver[GARDEN], Level = p.GardenLevel, subLevel = p.SubLevel, subExp = p.SubExp, useCount = p.UseCount, feedback_flag = 0,
            garden_refresh = p.GardenRefresh, gardenFeedback = f[0], orchardFeedback = f[1], archeologyFeedback = f[2]
        });
    }

    static Reply GardenAll(Player p) { return Ok("QueryGardenAllResponse", new { SVN = p.Ver[GARDEN], list = p.Gardens }); }

    static Reply GardenReply(Player p, int template)
    {
        GardenPlot g = p.Gardens.Find(x => x.template == template);
        return Ok("QueryGardenResponse", g == null ? new { SVN = p.Ver[GARDEN], remove_garden = template } : (object)new { SVN = p.Ver[GARDEN], garden = g, remove_garden = -1 });
    }
}
