// The item bag: item list queries, use, sell, expand. Items are read from the data folder's
// ItemTemplate (m_itemType, value, values, m_price) and GiftTemplate (m_coins, m_bind_items with
// m_itemCount, m_bind_chars, m_bind_weapons). Use: COIN gives `value` coins of the CoinDef in
// values[0]; APEVENT gives `value` AP; ROLE_PIECE and WEAPON_PIECE take `value` pieces and give a
// card or weapon of template values[0]; BOX takes the box and its KEY (the KEY whose value is the
// box) and GIFT takes the item, each giving the gift whose id is the item's `value`. Random items
// (sell list 2) are not held in the record; stones (list 3) are Weapons.cs's.
using System.Text.Json.Nodes;

static partial class Game
{
    static readonly string[] CoinNames = { "CASH", "GAME", "SHOP", "AP", "FP", "KP", "TP", "PP", "Soul", "Iron" };
    static readonly string[] CoinKeys = { null, "GameCoin", "ShopCoin", "AP", "FP", "KP", "TP", "PP", "Soul", "Iron" };
    static readonly string[] ItemTypes = { "NONE", "COIN", "REBORN", "COMBINE", "APEVENT", "ROLE_PIECE", "WEAPON_PIECE", "RANK_UP", "EVOLVE",
        "STRONG", "BOX", "KEY", "SKILL_UP", "FAV", "FREE_REFRESH", "REFRESH_CARD", "GIFT", "BUILD" };
    const int COIN = 1, APEVENT = 4, ROLE_PIECE = 5, WEAPON_PIECE = 6, STRONG = 9, BOX = 10, KEY = 11, GIFT = 16, RANDOM_ITEM_PRICE = 100;

    static void Items()
    {
        On("QueryItemAllRequest", c => ItemAll(c.P));
        On("QueryItemCheckSumRequest", c => new { checksum = CheckSum(c.P.Ver[ITEM], ItemList(c.P)) });
        On("QueryItemSingleRequest", c =>
        {
            int id = c.I("ID"), n = c.P.Items.GetValueOrDefault(id);
            return n > 0 ? new { SVN = c.P.Ver[ITEM], item = new { template = id, count = n }, remove_item = -1 } : new { SVN = c.P.Ver[ITEM], remove_item = id };
        });
        // Answers the item list, any new cards and weapons and the parameters, then the use (extra:
        // the gift for a box, the new card or weapon for a piece), which the client reads after them.
        On("ItemUseRequest", c =>
        {
            int id = c.I("ID"), count = Math.Max(1, c.I("count"));
            JsonNode t = Template("ItemTemplate", id);
            if (t == null) return Error(10, "no such item");
            int type = EnumOf(t["m_itemType"], ItemTypes), value = (int?)t["value"] ?? 0, first = t["values"]?.AsArray().Select(n => (int)n).FirstOrDefault() ?? 0;
            var spend = new Dictionary<int, int> { [id] = type == ROLE_PIECE || type == WEAPON_PIECE ? Math.Max(1, value) * count : count };
            if (type == BOX) spend[Templates("ItemTemplate").Values.FirstOrDefault(k => EnumOf(k["m_itemType"], ItemTypes) == KEY && (int?)k["value"] == id)?["m_id"]?.GetValue<int>() ?? 0] = count;
            if (spend.Any(kv => c.P.Items.GetValueOrDefault(kv.Key) < kv.Value)) return Ok("ItemUseResponse", new { success = false, extra = 0 });
            var made = new List<Reply>();
            int extra = 0;
            if (type == COIN) AddCoin(c.P, first, value * count);
            else if (type == APEVENT) AddCoin(c.P, 3, value * count);
            else if (type == ROLE_PIECE) made.Add(CardReply(c.P, extra = AddCard(c.P, first, 0).id));
            else if (type == WEAPON_PIECE) made.Add(WeaponReply(c.P, extra = AddWeapon(c.P, first).m_id));
            else if ((type == BOX || type == GIFT) && Template("GiftTemplate", value) != null)
            {
                int weapons = c.P.Weapons.Count;
                for (int i = 0; i < count; i++) made.AddRange(GiveGift(c.P, extra = value).Select(k => CardReply(c.P, k)));
                if (c.P.Weapons.Count > weapons) made.Add(WeaponAll(c.P));
            }
            else return Error(11, "this item is not used from the bag");
            foreach (var kv in spend) AddItem(c.P, kv.Key, -kv.Value);
            made.Insert(0, ItemAll(c.P));
            made.Add(Ok("SyncParamResponse", Param(c.P)));
            made.Add(Ok("ItemUseResponse", new { success = true, extra }));
            return Multi(made.ToArray());
        });
        // Sells whole stacks of normal items at their m_price each, and free stones (one entry a
        // unit) at the client's RANDOM_ITEM_PRICE in game coins; random items are not held.
        On("SellItemRequest", c =>
        {
            List<int> list = c.L("list1"), stones = c.L("list3");
            int n = list.Count + c.L("list2").Count + stones.Count;
            if (Secret(c, "verify") != n.ToString()) return Error(8, "verify mismatch");
            var units = stones.GroupBy(id => c.P.Stones.Find(s => s.m_id == id && s.m_weapon == -1)).ToList();
            if (n == 0 || c.L("list2").Count > 0 || list.Count != list.Distinct().Count() || units.Any(g => g.Key == null || g.Key.m_count < g.Count())
                || list.Any(id => !c.P.Items.ContainsKey(id) || ((int?)Template("ItemTemplate", id)?["m_price"]?["m_value"] ?? 0) <= 0))
                return Ok("SellItemResponse", new { success = false });
            var replies = new List<Reply> { Ok("SellItemResponse", new { success = true }), null };
            foreach (int id in list)
            {
                JsonNode price = Template("ItemTemplate", id)["m_price"];
                AddCoin(c.P, EnumOf(price["m_coinType"], CoinNames), (int)price["m_value"] * c.P.Items[id]);
                AddItem(c.P, id, -c.P.Items[id]);
            }
            foreach (var g in units)
            {
                if ((g.Key.m_count -= g.Count()) == 0) c.P.Stones.Remove(g.Key);
                c.P.Ver[ENCHANT]++;
                replies.Add(StoneReply(c.P, g.Key.m_id));
            }
            AddCoin(c.P, 1, RANDOM_ITEM_PRICE * stones.Count);
            replies[1] = ItemAll(c.P);
            replies.Add(Ok("SyncParamResponse", Param(c.P)));
            return Multi(replies.ToArray());
        });
        On("ExpandBagSizeRequest", c => ExpandSized(c.P, "ExpandBagSizeResponse", ref c.P.BagSize));
    }

    static List<object> ItemList(Player p) { return p.Items.Select(kv => (object)new { template = kv.Key, count = kv.Value }).ToList(); }

    static Reply ItemAll(Player p) { return Ok("QueryItemAllResponse", new { SVN = p.Ver[ITEM], list = ItemList(p) }); }

    static void AddItem(Player p, int id, int n)
    {
        n += p.Items.GetValueOrDefault(id);
        if (n > 0) p.Items[id] = n;
        else p.Items.Remove(id);
        p.Ver[ITEM]++;
    }

    static void AddCoin(Player p, int coinDef, int n)
    {
        if (coinDef <= 0 || coinDef >= CoinKeys.Length) return;
        p.Coin[CoinKeys[coinDef]] += n;
        p.Ver[PARAM]++;
    }

    // Gives a gift's coins, items, characters and weapons; returns the new cards' ids (WeaponAll
    // answers the new weapons).
    static List<int> GiveGift(Player p, int giftId)
    {
        JsonNode g = Template("GiftTemplate", giftId);
        foreach (JsonNode k in g["m_coins"]?.AsArray() ?? new JsonArray()) AddCoin(p, EnumOf(k["m_type"], CoinNames), (int)k["m_value"]);
        var items = g["m_bind_items"]?.AsArray() ?? new JsonArray();
        for (int i = 0; i < items.Count; i++) AddItem(p, (int)items[i]["ID"], (int?)g["m_itemCount"]?[i] ?? 1);
        foreach (JsonNode k in g["m_bind_weapons"]?.AsArray() ?? new JsonArray()) AddWeapon(p, (int)k["ID"]);
        return (g["m_bind_chars"]?.AsArray() ?? new JsonArray()).Select(k => AddCard(p, (int)k["ID"], 0).id).ToList();
    }

    // The expand answer after the parameters: the client's handler shows the size they set.
    static Reply ExpandSized(Player p, string protocol, ref int size)
    {
        Reply r = Expand(p, protocol, ref size);
        return r.Protocol == protocol ? r : Multi(Ok("SyncParamResponse", Param(p)), Ok(protocol, new { success = true }));
    }

    // A test's own call (POST /test/give with user and item, count; or weapon (a template); or
    // stone (a template), value, count): puts items, a weapon or a stone in a player's record.
    public static string Give(Dictionary<string, string> form)
    {
        if (!players.TryGetValue(form.GetValueOrDefault("user", ""), out Player p)) return "no such player";
        int n = int.Parse(form.GetValueOrDefault("count", "1"));
        if (form.TryGetValue("weapon", out string w)) return AddWeapon(p, int.Parse(w)).m_id.ToString();
        if (!form.TryGetValue("stone", out string s)) AddItem(p, int.Parse(form.GetValueOrDefault("item", "0")), n);
        else
        {
            p.Stones.Add(new Stone { m_id = p.NextId++, m_template = int.Parse(s), m_value = int.Parse(form.GetValueOrDefault("value", "1")), m_count = n });
            p.Ver[ENCHANT]++;
            return (p.NextId - 1).ToString();
        }
        return "ok";
    }
}
