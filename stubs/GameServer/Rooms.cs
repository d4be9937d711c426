// Fusion rooms. A fusion takes two free cards (Free) into a free room below RoomSize, with a
// percentage item (a COMBINE item of value 0, MItems[1]) and optional side and time items, for
// (highest generation + 1) * COMBINE_COST_BASE coins; it runs CombineTimeMin minutes less the time
// item's TIME_REDUCE rule. Taking it gives a card of the left card's template and attribute, one
// generation up, in place of the two; before its time only with bUse, for a shop coin per half
// hour begun. Expanding costs GameConfig's RoomExpandCost[RoomSize].
using System.Text.Json.Nodes;

class Room
{
    public int id, card;
    public string expireDate;
    public int LItem, RItem;
    public List<int> MItem;
    public int left, right;
}

partial class Player
{
    public List<Room> Rooms = new List<Room>();
}

static partial class Game
{
    const int IN_ROOM = 0x20, COMBINE_COST_BASE = 1000, COMBINE_MINUTES = 60, COMBINE = 3;
    static readonly string[] RuleResults = { "PARAM_1_KEEP", "PARAM_2_KEEP", "PARAM_3_KEEP", "PARAM_4_KEEP", "PARAM_5_KEEP", "PARAM_6_KEEP", "PARAM_7_KEEP",
        "", "", "", "TEMPLATE_KEEP", "PASSIVE_KEEP", "TIME_REDUCE" };

    static partial void Rooms()
    {
        On("QueryRoomRequest", c => RoomList(c.P));
        On("CombineRequest", c =>
        {
            Player p = c.P;
            int index = c.I("index");
            Card l = p.Cards.Find(k => k.id == c.I("LeftID")), r = p.Cards.Find(k => k.id == c.I("RightID"));
            List<int> m = c.L("MItems"), items = c.L("LItems").Concat(c.L("RItems")).Concat(m).Where(i => i >= 0).ToList();
            int cost = l == null || r == null ? 0 : (Math.Max(l.generation, r.generation) + 1) * COMBINE_COST_BASE;
            JsonNode pct = m.Count > 1 && m[1] >= 0 ? Template("ItemTemplate", m[1]) : null;
            if (index < 0 || index >= p.RoomSize || p.Rooms.Exists(x => x.id == index) || !Free(p, l, r) || !Free(p, r, l)
                || pct == null || EnumOf(pct["m_itemType"], ItemTypes) != COMBINE || ((int?)pct["value"] ?? 0) != 0
                || items.Any(i => EnumOf(Template("ItemTemplate", i)?["m_itemType"], ItemTypes) != COMBINE) || items.GroupBy(i => i).Any(g => p.Items.GetValueOrDefault(g.Key) < g.Count())
                || p.Coin["GameCoin"] < cost)
                return Error(19, "cannot start the fusion");
            int minutes = COMBINE_MINUTES;
            if (m.Count > 2 && m[2] >= 0)
                foreach (JsonNode v in Template("ItemTemplate", m[2])["values"]?.AsArray() ?? new JsonArray())
                    if (Template("CombineRuleTemplate", (int)v) is JsonNode rule && EnumOf(rule["m_resultType"], RuleResults) == 12) minutes -= (int?)rule["m_resultValue"] ?? 0;
            foreach (int i in items) AddItem(p, i, -1);
            p.Coin["GameCoin"] -= cost;
            l.flag |= IN_ROOM;
            r.flag |= IN_ROOM;
            p.Rooms.Add(new Room { id = index, expireDate = DateTime.Now.AddMinutes(minutes).ToString("yyyy-MM-dd HH:mm:ss"), LItem = c.L("LItems").FirstOrDefault(-1), RItem = c.L("RItems").FirstOrDefault(-1), MItem = m, left = l.id, right = r.id });
            p.Ver[CARD]++;
            p.Ver[PARAM]++;
            return Multi(Ok("CombineResponse", new { }), RoomList(p), CardReply(p, l.id), CardReply(p, r.id), Ok("SyncParamResponse", Param(p)), ItemAll(p));
        });
        On("TakeRoomRequest", c =>
        {
            Player p = c.P;
            Room room = p.Rooms.Find(x => x.id == c.I("ID"));
            if (room == null) return Ok("TakeRoomResponse", new { success = false, bMutation = false, template = 0 });
            double left = (DateTime.Parse(room.expireDate) - DateTime.Now).TotalMinutes;
            int cost = left > 0 ? (int)Math.Ceiling(left / 30) : 0;
            if (left > 0 && (!(bool)c.J["bUse"] || p.Coin["ShopCoin"] < cost)) return Ok("TakeRoomResponse", new { success = false, bMutation = false, template = 0 });
            p.Coin["ShopCoin"] -= cost;
            Card l = p.Cards.Find(k => k.id == room.left), r = p.Cards.Find(k => k.id == room.right);
            Card made = AddCard(p, l.template, l.attribute);
            made.generation = Math.Max(l.generation, r.generation) + 1;
            p.Cards.Remove(l);
            p.Cards.Remove(r);
            p.Rooms.Remove(room);
            p.Ver[CARD]++;
            p.Ver[PARAM]++;
            return Multi(Ok("TakeRoomResponse", new { success = true, bMutation = false, template = made.template }), CardReply(p, l.id), CardReply(p, r.id),
                CardReply(p, made.id), RoomList(p), Ok("SyncParamResponse", Param(p)));
        });
        On("ExpandRoomSizeRequest", c =>
        {
            Player p = c.P;
            JsonNode cost = Config?["RoomExpandCost"]?[p.RoomSize];
            string coin = cost == null ? null : CoinKeys[Math.Max(0, EnumOf(cost["m_coinType"], CoinNames))];
            if (coin == null || p.Coin.GetValueOrDefault(coin) < (int)cost["m_value"]) return Ok("ExpandRoomSizeResponse", new { success = false });
            p.Coin[coin] -= (int)cost["m_value"];
            p.RoomSize++;
            p.Ver[PARAM]++;
            return Multi(Ok("SyncParamResponse", Param(p)), Ok("ExpandRoomSizeResponse", new { success = true }));
        });
    }

    static Reply RoomList(Player p) { return Ok("QueryRoomReponse", new { list = p.Rooms }); }
}
