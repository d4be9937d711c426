// J5: the item bag: item list queries, use, sell, expand. Items are read from the data folder's
// ItemTemplate (m_itemType, value, values, m_price) and GiftTemplate (m_coins, m_bind_items with
// m_itemCount, m_bind_chars). Use: COIN gives `value` coins of the CoinDef in values[0]; APEVENT
// gives `value` AP; ROLE_PIECE takes `value` pieces and gives a card of template values[0]; BOX
// takes the box and its KEY (the KEY whose value is the box) and GIFT takes the item, each giving
// the gift whose id is the item's `value`. Random items and stones (sell lists 2 and 3) are not
// held in the record.
using System.Text.Json.Nodes;

static partial class Game
{
    static readonly string[] CoinNames = { "CASH", "GAME", "SHOP", "AP", "FP", "KP", "TP", "PP", "Soul", "Iron" };
    static readonly string[] CoinKeys = { null, "GameCoin", "ShopCoin", "AP", "FP", "KP", "TP", "PP", "Soul", "Iron" };
    static readonly string[] ItemTypes = { "NONE", "COIN", "REBORN", "COMBINE", "APEVENT", "ROLE_PIECE", "WEAPON_PIECE", "RANK_UP", "EVOLVE",
        "STRONG", "BOX", "KEY", "SKILL_UP", "FAV", "FREE_REFRESH", "REFRESH_CARD", "GIFT", "BUILD" };
    const int COIN = 1, APEVENT = 4, ROLE_PIECE = 5, BOX = 10, KEY = 11, GIFT = 16;

    static void Items()
    {
        On("QueryItemAllRequest", c => ItemAll(c.P));
        On("QueryItemCheckSumRequest", c => new { checksum = CheckSum(c.P.Ver[ITEM], ItemList(c.P)) });
        On("QueryItemSingleRequest", c =>
        {
            int id = c.I("ID"), n = c.P.Items.GetValueOrDefault(id);
            return n > 0 ? new { SVN = c.P.Ver[ITEM], item = new { template = id, count = n }, remove_item = -1 } : new { SVN = c.P.Ver[ITEM], remove_item = id };
        });
        // Answers the use (extra: the gift for a box, the new card for a piece), the item list,
        // any new cards and the parameters.
        On("ItemUseRequest", c =>
        {
            int id = c.I("ID"), count = Math.Max(1, c.I("count"));
            JsonNode t = Template("ItemTemplate", id);
            if (t == null) return Error(10, "no such item");
            int type = EnumOf(t["m_itemType"], ItemTypes), value = (int?)t["value"] ?? 0, first = t["values"]?.AsArray().Select(n => (int)n).FirstOrDefault() ?? 0;
            var spend = new Dictionary<int, int> { [id] = type == ROLE_PIECE ? Math.Max(1, value) * count : count };
            if (type == BOX) spend[Templates("ItemTemplate").Values.FirstOrDefault(k => EnumOf(k["m_itemType"], ItemTypes) == KEY && (int?)k["value"] == id)?["m_id"]?.GetValue<int>() ?? 0] = count;
            if (spend.Any(kv => c.P.Items.GetValueOrDefault(kv.Key) < kv.Value)) return Ok("ItemUseResponse", new { success = false, extra = 0 });
            var cards = new List<int>();
            int extra = 0;
            if (type == COIN) AddCoin(c.P, first, value * count);
            else if (type == APEVENT) AddCoin(c.P, 3, value * count);
            else if (type == ROLE_PIECE) cards.Add(extra = AddCard(c.P, first, 0).id);
            else if ((type == BOX || type == GIFT) && Template("GiftTemplate", value) != null)
                for (int i = 0; i < count; i++) cards.AddRange(GiveGift(c.P, extra = value));
            else return Error(11, "this item is not used from the bag");
            foreach (var kv in spend) AddItem(c.P, kv.Key, -kv.Value);
            var replies = new List<Reply> { Ok("ItemUseResponse", new { success = true, extra }), ItemAll(c.P) };
            replies.AddRange(cards.Select(k => CardReply(c.P, k)));
            replies.Add(Ok("SyncParamResponse", Param(c.P)));
            return Multi(replies.ToArray());
        });
        // Sells whole stacks of normal items at their m_price each.
        On("SellItemRequest", c =>
        {
            List<int> list = c.L("list1");
            int n = list.Count + c.L("list2").Count + c.L("list3").Count;
            if (Secret(c, "verify") != n.ToString()) return Error(8, "verify mismatch");
            if (n == 0 || n != list.Distinct().Count() || list.Any(id => !c.P.Items.ContainsKey(id) || ((int?)Template("ItemTemplate", id)?["m_price"]?["m_value"] ?? 0) <= 0))
                return Ok("SellItemResponse", new { success = false });
            foreach (int id in list)
            {
                JsonNode price = Template("ItemTemplate", id)["m_price"];
                AddCoin(c.P, EnumOf(price["m_coinType"], CoinNames), (int)price["m_value"] * c.P.Items[id]);
                AddItem(c.P, id, -c.P.Items[id]);
            }
            return Multi(Ok("SellItemResponse", new { success = true }), ItemAll(c.P), Ok("SyncParamResponse", Param(c.P)));
        });
        On("ExpandBagSizeRequest", c => Expand(c.P, "ExpandBagSizeResponse", ref c.P.BagSize));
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

    // Gives a gift's coins, items and characters; returns the new cards' ids.
    static List<int> GiveGift(Player p, int giftId)
    {
        JsonNode g = Template("GiftTemplate", giftId);
        foreach (JsonNode k in g["m_coins"]?.AsArray() ?? new JsonArray()) AddCoin(p, EnumOf(k["m_type"], CoinNames), (int)k["m_value"]);
        var items = g["m_bind_items"]?.AsArray() ?? new JsonArray();
        for (int i = 0; i < items.Count; i++) AddItem(p, (int)items[i]["ID"], (int?)g["m_itemCount"]?[i] ?? 1);
        return (g["m_bind_chars"]?.AsArray() ?? new JsonArray()).Select(k => AddCard(p, (int)k["ID"], 0).id).ToList();
    }

    // A test's own call (POST /test/give with user, item, count): puts items in a player's bag.
    public static string Give(Dictionary<string, string> form)
    {
        if (!players.TryGetValue(form.GetValueOrDefault("user", ""), out Player p)) return "no such player";
        AddItem(p, int.Parse(form.GetValueOrDefault("item", "0")), int.Parse(form.GetValueOrDefault("count", "1")));
        return "ok";
    }
}
