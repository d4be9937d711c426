// Stages. A stage (LittleStageTemplate) costs its ap (or key) a run. A sweep runs it count
// times at once: today's VIP allowance (GameConfig VipSweep) first, then stage sweep tickets
// (the FREE_REFRESH item of value STAGE, SweepCost a run); each run gives ap (or key) * 10 player
// exp and every drop of its drop groups (an enchant group gives one of its stones). AP is bought at
// AP_PRICE shop coins each. Preparing a battle takes the cost and answers one wave per wave group
// (the group's id) and a new statistic id; a friend helper's use is kept on the relation.
using System.Text.Json.Nodes;

static partial class Game
{
    const int AP_PRICE = 2, STAGE_STRANGERS = 2, STAGE_TICKET = 3, DROP_ITEM = 0, DROP_ENCHANT = 1;
    static int s_statistic;

    static partial void Stages()
    {
        On("QuerySweepRequest", c => new { sweep = SweepsToday(c.P) });
        // Players with no relation to this one, the last logged in first.
        On("LoadStrangerRequest", c => new
        {
            list = players.Values.Where(q => q != c.P && !c.P.Friends.ContainsKey(q))
                .OrderByDescending(q => q.LastLogin ?? q.RegisterDate).Take(STAGE_STRANGERS).Select(q => FriendOf(c.P, q))
        });
        On("StageSweepRequest", c =>
        {
            JsonNode st = Template("LittleStageTemplate", c.I("stageid"));
            int n = c.I("count"), ticket = Templates("ItemTemplate").Values.Where(t => (string)t["m_itemType"] == "FREE_REFRESH" && (int?)t["value"] == STAGE_TICKET).Select(t => (int)t["m_id"]).FirstOrDefault();
            int allowance = ConfigList("VipSweep", 0).ElementAtOrDefault(c.P.VIP) - SweepsToday(c.P), tickets = n * Math.Max(1, (int?)st?["SweepCost"] ?? 1);
            string coin = (int?)st?["ap"] > 0 ? "AP" : "KP";
            int cost = n * ((int?)st?[coin == "AP" ? "ap" : "key"] ?? 0);
            Ap(c.P, out _);
            if (st == null || n <= 0 || st["bSweep"]?.GetValue<bool>() != true || c.P.Coin[coin] < cost
                || (c.J["bUseItem"]?.GetValue<bool>() == true ? c.P.Items.GetValueOrDefault(ticket) < tickets : allowance < n))
                return new { Success = false, item = new object[0], exp = 0, coinTP = 0, bAd = false };
            if (c.J["bUseItem"]?.GetValue<bool>() == true) AddItem(c.P, ticket, -tickets);
            else c.P.Sweeps += n;
            c.P.Coin[coin] -= cost;
            int exp = cost * 10;
            AddExp(c.P, exp);
            var drops = new List<object>();
            for (int i = 0; i < n; i++) drops.AddRange(PayDrops(c.P, st));
            c.P.Ver[PARAM]++;
            return Multi(Ok("SyncParamResponse", Param(c.P)), ItemAll(c.P), Ok("QueryEnchantStoneAllResponse", new { SVN = c.P.Ver[ENCHANT], list = c.P.Stones }),
                Ok("QuerySweepResponse", new { sweep = SweepsToday(c.P) }), Ok("StageSweepResponse", new { Success = true, item = drops, exp, coinTP = 0, bAd = false }));
        });
        // The client's handler is registered as RecoverAPResponse.
        On("BattleRecoverAPRequest", c =>
        {
            int n = c.I("difAP");
            if (n <= 0 || c.P.Coin["ShopCoin"] < n * AP_PRICE) return Ok("RecoverAPResponse", new { success = false });
            Ap(c.P, out _);
            c.P.Coin["ShopCoin"] -= n * AP_PRICE;
            c.P.Coin["AP"] += n;
            c.P.Ver[PARAM]++;
            return Multi(Ok("SyncParamResponse", Param(c.P)), Ok("RecoverAPResponse", new { success = true }));
        });
        On("PrepareBattleRequest", c =>
        {
            JsonNode st = Template("LittleStageTemplate", c.I("stageid"));
            int ap = (int?)st?["ap"] ?? 0, key = (int?)st?["key"] ?? 0;
            Ap(c.P, out _);
            if (st == null || c.P.Coin["AP"] < ap || c.P.Coin["KP"] < key) return Error(30, "stage not open or cost not met");
            c.P.Coin["AP"] -= ap;
            c.P.Coin["KP"] -= key;
            c.P.Ver[PARAM]++;
            Player f = players.Values.FirstOrDefault(q => q.InviteCode == c.I("friendID"));
            if (f != null && c.P.Friends.TryGetValue(f, out Relation r)) { r.UseDate = Now(); r.Used++; c.P.Ver[FRIEND]++; }
            c.P.Battle = c.I("stageid");
            c.P.Statistic = ++s_statistic;
            return Multi(Ok("SyncParamResponse", Param(c.P)), Ok("PrepareBattleResponse", new
            {
                wavelist = st["wave_group_id"]?.AsArray().Select(w => (int)w) ?? Enumerable.Empty<int>(), paramver = c.P.Ver[PARAM], statisticId = c.P.Statistic
            }));
        });
    }

    // Every drop of the stage's drop groups, paid (an enchant group gives one of its stones).
    static List<object> PayDrops(Player p, JsonNode st)
    {
        var drops = new List<object>();
        foreach (JsonNode g in st["drop_group"]?.AsArray() ?? new JsonArray())
            foreach (JsonNode d in Template("DropItemGroupTemplate", (int)g["m_id"])?["m_item"]?.AsArray() ?? new JsonArray())
            {
                int type = EnumOf(d["drop_type"], new[] { "ITEM", "ENCHANT", "CASH", "GAME" }), id = (int)d["drop_id"];
                if (type == DROP_ITEM) AddItem(p, id, 1);
                else if (type == DROP_ENCHANT)
                {
                    var stones = Template("EnchantGroupTemplate", id)?["stone_id"]?.AsArray();
                    if (stones == null || stones.Count == 0) continue;
                    id = (int)stones[System.Random.Shared.Next(stones.Count)];
                    p.Stones.Add(new Stone { m_id = p.NextId++, m_template = id, m_value = 1 });
                    p.Ver[ENCHANT]++;
                }
                else continue;
                drops.Add(new { m_type = type, m_id = id, count = 1, randomvalue = 0 });
            }
        return drops;
    }

    static int SweepsToday(Player p)
    {
        if (p.SweepDay != DateTime.Today) { p.SweepDay = DateTime.Today; p.Sweeps = 0; }
        return p.Sweeps;
    }

    // Player exp; the rank rises while the exp reaches GameConfig's PlayerRankExp[Rank - 1], as the
    // client reads what a rank needs.
    static void AddExp(Player p, int exp)
    {
        List<int> need = ConfigList("PlayerRankExp", int.MaxValue);
        p.Exp += exp;
        while (p.Rank <= need.Count && p.Exp >= need[p.Rank - 1]) p.Rank++;
        p.Ver[PARAM]++;
    }
}

partial class Player
{
    public int Sweeps, Battle, Statistic;
    public DateTime SweepDay;
}
