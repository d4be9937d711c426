// The gallery and affection: one entry (template, type, value, maxrank, take) per card template
// and attribute the player has held, kept after the card goes; giving FAV items raises the value by
// the items' `value` each (and counts toward GIVEGIFT missions); taking pays FAV_TAKE_SHOP shop coins
// for each card rank reached and not yet taken.
partial class Player
{
    // (template, type) → value, maxrank, take
    public SortedDictionary<(int, int), int[]> Fav = new SortedDictionary<(int, int), int[]>();
}

static partial class Game
{
    const int FAV_ITEM = 13, FAV_TAKE_SHOP = 1;

    static partial void Gallery()
    {
        On("QueryFavAllRequest", c => new { SVN = c.P.Ver[FAV], list = Favs(c.P).Select(g => new { c = g }) });
        On("QueryFavCheckSumRequest", c => new { checksum = CheckSum(c.P.Ver[FAV], Favs(c.P).Select(FavPacket)) });
        On("QueryFavRequest", c => FavReply(c.P, c.I("template"), c.I("type")) ?? Error(6, "no such gallery entry"));
        // ID is template * 10 + type; items are [item id, count] pairs.
        On("AddFavRequest", c =>
        {
            int id = c.I("ID");
            var items = c.J["items"]?.AsArray().Select(n => (id: (int)n[0], n: (int)n[1])).ToList() ?? new List<(int, int)>();
            Favs(c.P);
            if (!c.P.Fav.TryGetValue((id / 10, id % 10), out int[] f)) return Error(6, "no such gallery entry");
            if (items.Count == 0 || items.Any(i => i.n <= 0 || EnumOf(Template("ItemTemplate", i.id)?["m_itemType"], ItemTypes) != FAV_ITEM)
                || items.GroupBy(i => i.id).Any(g => c.P.Items.GetValueOrDefault(g.Key) < g.Sum(i => i.n)))
                return Error(13, "not enough gift items");
            int total = items.Sum(i => ((int?)Template("ItemTemplate", i.id)["value"] ?? 0) * i.n);
            f[0] += total;
            c.P.Ver[FAV]++;
            foreach (var i in items) AddItem(c.P, i.id, -i.n);
            return Multi(Ok("AddFavResponse", new { total }), FavReply(c.P, id / 10, id % 10), MissionValue(c.P, GIVEGIFT, items.Sum(i => i.n)), ItemAll(c.P));
        });
        On("TakeFavRequest", c =>
        {
            Favs(c.P);
            if (!c.P.Fav.TryGetValue((c.I("template"), c.I("type")), out int[] f) || f[1] <= f[2]) return Error(14, "nothing to take");
            int value = (f[1] - f[2]) * FAV_TAKE_SHOP;
            f[2] = f[1];
            c.P.Coin["ShopCoin"] += value;
            c.P.Ver[FAV]++;
            c.P.Ver[PARAM]++;
            return Multi(Ok("TakeFavResponse", new { value }), FavReply(c.P, c.I("template"), c.I("type")), Ok("SyncParamResponse", Param(c.P)));
        });
        // A test's own call (protocol test/rank, no session; user, card, rank): sets a card's rank.
        On("test/rank", c =>
        {
            if (!players.TryGetValue(c.S("user") ?? "", out Player p) || p.Cards.Find(k => k.id == c.I("card")) is not Card k) return Error(6, "no such card");
            k.rank = c.I("rank");
            p.Ver[CARD]++;
            p.Ver[FAV]++;
            return new { success = true };
        }, true);
    }

    // The entries, each card group adding its own and raising its maxrank to the highest rank held.
    static List<int[]> Favs(Player p)
    {
        foreach (var g in p.Cards.GroupBy(k => (k.template, k.attribute)))
        {
            if (!p.Fav.TryGetValue(g.Key, out int[] f)) p.Fav[g.Key] = f = new int[3];
            f[1] = Math.Max(f[1], g.Max(k => k.rank));
        }
        return p.Fav.Select(kv => new[] { kv.Key.Item1, kv.Key.Item2, kv.Value[0], kv.Value[1], kv.Value[2] }).ToList();
    }

    static object FavPacket(int[] g) { return new { template = g[0], type = g[1], value = g[2], maxrank = g[3], take = g[4] }; }

    static Reply FavReply(Player p, int template, int type)
    {
        int[] g = Favs(p).FirstOrDefault(g => g[0] == template && g[1] == type);
        return g == null ? null : Ok("QueryFavResponse", new { SVN = p.Ver[FAV], fav = FavPacket(g) });
    }
}
