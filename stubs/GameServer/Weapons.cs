// Weapons and enchant stones: the queries of WeaponManager and EnchantStoneManager (they replace
// Login.cs's empty ones), register, sell, cut, evolve, strengthen, enchant, expand. Weapons are read
// from WeaponTemplate (m_Star, m_slot), evolving from EvolveItemTemplate (by star), prices and
// limits from GameConfig (WeaponSellPrice, CutIronCount, CutDecrease, CutStrongStone,
// LimitSharkTime, Enchant*), strong stones from ItemTemplate (value: shark time, values[0]: coins).
using System.Text.Json.Nodes;

// A weapon and a stone in WeaponPacket's and EnchantStonePacket's field order (the checksums').
class Weapon
{
    public int m_id, m_template, m_sharktime, m_evolvetime;
    public int[] slot_id, slot_usetime;
    public int m_usecard = -1;
}

class Stone
{
    public int m_id, m_template, m_weapon = -1, m_value, m_count = 1;
}

partial class Player
{
    public List<Weapon> Weapons = new List<Weapon>();
    public List<Stone> Stones = new List<Stone>();
}

static partial class Game
{
    static partial void Weapons()
    {
        On("QueryWeaponAllRequest", c => WeaponAll(c.P));
        On("QueryWeaponCheckSumRequest", c => new { checksum = CheckSum(c.P.Ver[WEAPON], c.P.Weapons) });
        On("QuerySingleWeaponRequest", c => WeaponReply(c.P, c.I("ID")));
        On("QueryEnchantStoneAllRequest", c => new { SVN = c.P.Ver[ENCHANT], list = c.P.Stones });
        On("QueryEnchantStoneCheckSumRequest", c => new { checksum = CheckSum(c.P.Ver[ENCHANT], c.P.Stones) });
        On("QuerySingleEnchantStoneRequest", c => StoneReply(c.P, c.I("ID")));
        // A new weapon of a template drawn from the data; the client fetches the list on the new version.
        On("WeaponRegisterRequest", c =>
        {
            var ids = Templates("WeaponTemplate").Keys.ToList();
            if (ids.Count == 0) return Error(20, "no weapon templates");
            AddWeapon(c.P, ids[System.Random.Shared.Next(ids.Count)]);
            return new { ver = c.P.Ver[WEAPON] };
        });
        // Pays WeaponSellPrice by star in game coins for weapons no card holds; their stones go with them.
        On("SellWeaponRequest", c =>
        {
            List<Weapon> ws = Unused(c, "list");
            if (ws == null) return Ok("SellWeaponResponse", new { money = 0 });
            int money = ws.Sum(w => At(ConfigList("WeaponSellPrice", 100), Star(w) - 1));
            AddCoin(c.P, 1, money);
            return Multi(RemoveWeapons(c.P, ws, Ok("SellWeaponResponse", new { money }), Ok("SyncParamResponse", Param(c.P))));
        });
        // Cuts weapons no card holds into CutIronCount iron each and their shark time times
        // CutDecrease in CutStrongStone items (by the item's value).
        On("WeaponCutRequest", c =>
        {
            List<Weapon> ws = Unused(c, "weaponidlist");
            if (ws == null) return Error(21, "a weapon cannot be cut");
            int stone = ConfigInt("CutStrongStone", 0), per = Math.Max(1, (int?)Template("ItemTemplate", stone)?["value"] ?? 1);
            int iron = ws.Sum(w => At(ConfigList("CutIronCount", 1), Star(w) - 1));
            int stones = ws.Sum(w => (int)(w.m_sharktime * ((double?)Config?["CutDecrease"] ?? 0)) / per);
            AddCoin(c.P, 9, iron);
            if (stones > 0) AddItem(c.P, stone, stones);
            return Multi(RemoveWeapons(c.P, ws, Ok("WeaponCutResponse", new { ironCount = iron, stoneCount = stones }), ItemAll(c.P), Ok("SyncParamResponse", Param(c.P))));
        });
        // A weapon at its star's shark time limit takes EvolveItemTemplate's items and money,
        // evolves once more and starts again from no shark time.
        On("WeaponEvolveRequest", c =>
        {
            Weapon w = c.P.Weapons.Find(x => x.m_id == c.I("weaponid"));
            JsonNode e = w == null ? null : Template("EvolveItemTemplate", Star(w));
            if (e == null || w.m_sharktime != Limit(w)) return Error(22, "this weapon cannot evolve");
            List<int> items = Ints(e["item_list"]), need = Ints(e["item_number"]);
            int money = (int?)e["m_money"] ?? 0;
            if (c.P.Coin["GameCoin"] < money || items.Where((id, i) => c.P.Items.GetValueOrDefault(id) < need[i]).Any()) return Error(23, "not enough to evolve");
            for (int i = 0; i < items.Count; i++) AddItem(c.P, items[i], -need[i]);
            AddCoin(c.P, 1, -money);
            w.m_evolvetime++;
            w.m_sharktime = 0;
            c.P.Ver[WEAPON]++;
            return Multi(ItemAll(c.P), Ok("SyncParamResponse", Param(c.P)), Ok("WeaponEvolveResponse", new { ver = c.P.Ver[WEAPON] }));
        });
        // Each strong stone adds its value in shark time (up to the star's limit) for values[0] game coins.
        On("WeaponStrongRequest", c =>
        {
            Weapon w = c.P.Weapons.Find(x => x.m_id == c.I("weaponid"));
            var stones = (c.J["stone"]?.AsArray() ?? new JsonArray()).Select(s => (id: (int)s["m_id"], n: (int)s["m_number"])).Where(s => s.n > 0).ToList();
            if (w == null || w.m_sharktime >= Limit(w) || stones.Count == 0 || c.J["specialstone"]?.AsArray().Count > 0) return Error(24, "this weapon cannot be strengthened so");
            JsonNode[] t = stones.Select(s => Template("ItemTemplate", s.id)).ToArray();
            int money = stones.Select((s, i) => (Ints(t[i]?["values"]).FirstOrDefault()) * s.n).Sum();
            if (t.Any(x => x == null || EnumOf(x["m_itemType"], ItemTypes) != STRONG) || stones.GroupBy(s => s.id).Any(g => c.P.Items.GetValueOrDefault(g.Key) < g.Sum(s => s.n)) || c.P.Coin["GameCoin"] < money)
                return Error(25, "not enough to strengthen");
            foreach (var s in stones) AddItem(c.P, s.id, -s.n);
            AddCoin(c.P, 1, -money);
            w.m_sharktime = Math.Min(Limit(w), w.m_sharktime + stones.Select((s, i) => ((int?)t[i]["value"] ?? 0) * s.n).Sum());
            c.P.Ver[WEAPON]++;
            return Multi(Ok("WeaponStrongResponse", new { maxShark = w.m_sharktime == Limit(w) }), WeaponReply(c.P, w.m_id), ItemAll(c.P), Ok("SyncParamResponse", Param(c.P)));
        });
        // Sets a free stone of the slot's shape into an open slot for EnchantCost game coins; a stone
        // already there is gone. The last slot opens at the star's shark time limit.
        On("WeaponEnchantRequest", c =>
        {
            Weapon w = c.P.Weapons.Find(x => x.m_id == c.I("weaponid"));
            Stone s = c.P.Stones.Find(x => x.m_id == c.I("enchantid") && x.m_weapon == -1);
            int slot = c.I("slotid");
            var shapes = w == null ? null : Template("WeaponTemplate", w.m_template)?["m_slot"]?.AsArray();
            if (s == null || shapes == null || slot < 0 || slot >= w.slot_id.Length || slot >= shapes.Count || (slot == shapes.Count - 1 && w.m_sharktime != Limit(w))
                || EnumOf(shapes[slot], SlotTypes) != EnumOf(Template("EnchantTemplate", s.m_template)?["m_SlotType"], SlotTypes))
                return Error(26, "this stone cannot be set there");
            int cost = ConfigInt("EnchantIniCost", 0) + ConfigInt("EnchantIncreaseTime", 0) * w.slot_usetime[slot];
            for (int i = 1; i < Star(w); i++) cost *= ConfigInt("EnchantIncreaseByStar", 1);
            cost /= Math.Max(1, ConfigInt("EnchantIncreaseDiv", 1));
            if (c.P.Coin["GameCoin"] < cost) return Error(27, "not enough coins to enchant");
            var replies = new List<Reply> { Ok("WeaponEnchantResponse", new { }) };
            Stone old = c.P.Stones.Find(x => x.m_id == w.slot_id[slot]);
            if (old != null) { c.P.Stones.Remove(old); replies.Add(StoneReply(c.P, old.m_id)); }
            if (s.m_count > 1)
            {
                s.m_count--;
                replies.Add(StoneReply(c.P, s.m_id));
                c.P.Stones.Add(s = new Stone { m_id = c.P.NextId++, m_template = s.m_template, m_value = s.m_value });
            }
            s.m_weapon = w.m_id;
            w.slot_id[slot] = s.m_id;
            w.slot_usetime[slot]++;
            AddCoin(c.P, 1, -cost);
            c.P.Ver[WEAPON]++;
            c.P.Ver[ENCHANT]++;
            replies.AddRange(new[] { StoneReply(c.P, s.m_id), WeaponReply(c.P, w.m_id), Ok("SyncParamResponse", Param(c.P)) });
            return Multi(replies.ToArray());
        });
        On("ExpandWeaponSizeRequest", c => ExpandSized(c.P, "ExpandWeaponSizeResponse", ref c.P.WeaponSize));
    }

    static readonly string[] SlotTypes = { "ALL", "EMPTY", "TRIANGLE", "CIRCLE" };

    static int ConfigInt(string key, int fallback) { return (int?)Config?[key] ?? fallback; }

    static List<int> Ints(JsonNode n) { return n?.AsArray().Select(x => (int)x).ToList() ?? new List<int>(); }

    static int Star(Weapon w) { return (int?)Template("WeaponTemplate", w.m_template)?["m_Star"] ?? 1; }

    static int Limit(Weapon w) { return At(ConfigList("LimitSharkTime", 0), Star(w) - 1); }

    static Weapon AddWeapon(Player p, int template)
    {
        int slots = Template("WeaponTemplate", template)?["m_slot"]?.AsArray().Count ?? 0;
        var w = new Weapon { m_id = p.NextId++, m_template = template, slot_id = Enumerable.Repeat(-1, slots).ToArray(), slot_usetime = new int[slots] };
        p.Weapons.Add(w);
        p.Ver[WEAPON]++;
        return w;
    }

    // The weapons of the request's id list (with its verify count), none held by a card; null if any is not so.
    static List<Weapon> Unused(Ctx c, string key)
    {
        List<int> ids = c.L(key);
        var ws = ids.Distinct().Select(id => c.P.Weapons.Find(w => w.m_id == id)).ToList();
        return Secret(c, "verify") == ids.Count.ToString() && ids.Count > 0 && ws.All(w => w != null && w.m_usecard == -1) ? ws : null;
    }

    // Removes the weapons and their stones: the answer, each removal, then the rest.
    static Reply[] RemoveWeapons(Player p, List<Weapon> ws, Reply first, params Reply[] rest)
    {
        var stones = p.Stones.Where(s => ws.Any(w => w.m_id == s.m_weapon)).ToList();
        p.Weapons.RemoveAll(ws.Contains);
        p.Stones.RemoveAll(stones.Contains);
        p.Ver[WEAPON]++;
        if (stones.Count > 0) p.Ver[ENCHANT]++;
        return new[] { first }.Concat(ws.Select(w => WeaponReply(p, w.m_id))).Concat(stones.Select(s => StoneReply(p, s.m_id))).Concat(rest).ToArray();
    }

    // The compressed list (WeaponPacket.ParseFromCompress's order).
    static Reply WeaponAll(Player p)
    {
        return Ok("QueryWeaponAllResponse", new { SVN = p.Ver[WEAPON], list = p.Weapons.Select(w => new
            { c = new[] { w.m_id, w.m_template, w.m_sharktime, w.m_evolvetime, w.m_usecard }, d = new[] { w.slot_id, w.slot_usetime } }) });
    }

    // QuerySingleWeaponResponse: the weapon, or remove_weapon with its id when it is gone.
    static Reply WeaponReply(Player p, int id)
    {
        Weapon w = p.Weapons.Find(x => x.m_id == id);
        return Ok("QuerySingleWeaponResponse", w == null ? new { SVN = p.Ver[WEAPON], remove_weapon = id } : new { SVN = p.Ver[WEAPON], weapon = w, remove_weapon = -1 });
    }

    static Reply StoneReply(Player p, int id)
    {
        Stone s = p.Stones.Find(x => x.m_id == id);
        return Ok("QuerySingleEnchantStoneResponse", s == null ? new { SVN = p.Ver[ENCHANT], remove_enchant = id } : new { SVN = p.Ver[ENCHANT], enchant = s, remove_enchant = -1 });
    }
}
