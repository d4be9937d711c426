// Card training: add exp, rank up, skill up, passive skill up, plus, refresh and its choice,
// glow, weapon exchange (weapons are Weapons.cs's record). Each checks its needs against the
// record and GameConfig as the client's panels show them (CardRankUpGap/Cost/Need,
// CardSkillUpCost/Need, CardPSk*, CardPlus*, CardGlowTemplate), pays, changes the card and answers
// with the card as it now is, the items and the parameters.
// Items are found in ItemTemplate by type and value, as the client finds them.
using System.Text.Json.Nodes;

static partial class Game
{
    const int RANK_MAX = 5, REFRESH_MASK = 1000, TP_TO_COST = 10, GLOW_TO_COST = 1000, PLUS_SP = 900, PSKUP_SP = 901;
    const int RANK_UP = 7, SKILL_UP = 12, REFRESH_CARD = 15;
    static readonly string[] CharTypes = { "ATTACK", "TANK", "HEAL", "TIME", "SUPPORT" };

    static partial void CardTraining()
    {
        // Amount TP go in as exp for TP_TO_COST game coins each, up to the rank's cap.
        On("CardAddexpRequest", c =>
        {
            Card k = c.P.Cards.Find(x => x.id == c.I("ID"));
            int n = c.I("Amount");
            if (k == null || n <= 0 || c.P.Coin["TP"] < n || c.P.Coin["GameCoin"] < n * TP_TO_COST || k.exp + n > Cap(k))
                return Error(30, "this exp cannot be added");
            c.P.Coin["TP"] -= n;
            AddCoin(c.P, 1, -n * TP_TO_COST);
            k.exp += n;
            c.P.Ver[CARD]++;
            return Multi(Ok("CardAddexpResponse", new { ID = k.id, k.exp, SVN = c.P.Ver[CARD] }), CardReply(c.P, k.id), Ok("SyncParamResponse", Param(c.P)));
        });
        // A card at its rank's exp cap pays CardRankUpCost and CardRankUpNeed's items.
        On("CardRankUpRequest", c =>
        {
            Card k = c.P.Cards.Find(x => x.id == c.I("ID"));
            if (k == null || k.rank >= RANK_MAX || k.exp != Cap(k)) return Ok("CardRankUpResponse", new { success = false });
            var need = Needs(Config["CardRankUpNeed"][k.rank]["list"], RANK_UP);
            return Train(c.P, k, "CardRankUpResponse", At(ConfigList("CardRankUpCost", 0), k.rank), need, () => k.rank++);
        });
        // The skill level follows the rank; CardSkillUpNeed is by the template's char type.
        On("CardSkillUpRequest", c =>
        {
            Card k = c.P.Cards.Find(x => x.id == c.I("ID"));
            List<int> cost = ConfigList("CardSkillUpCost", 0);
            if (k == null || k.sklv >= k.rank || k.sklv >= cost.Count) return Ok("CardSkillUpResponse", new { success = false });
            int type = EnumOf(Template("PlayerTemplate", k.template)?["m_charType"], CharTypes);
            var need = Needs(Config["CardSkillUpNeed"][type]["list"][k.sklv]["list"], SKILL_UP);
            return Train(c.P, k, "CardSkillUpResponse", cost[k.sklv], need, () => k.sklv++);
        });
        // Sacrifices give CardPSkUpExpByInborn exp (combinetimes); each of the same template (or the
        // special one) is a sure generation, else one comes when the exp fills CardPSkUpExpGap or by
        // the chance CardPSkUpChanceByInborn gives.
        On("CardPSkillUpRequest", c =>
        {
            Card k = c.P.Cards.Find(x => x.id == c.I("ID"));
            List<int> ids = c.L("sac");
            if (Secret(c, "verify") != (c.I("ID") + ids.Count).ToString()) return Error(8, "verify mismatch");
            var sac = ids.Distinct().Select(id => c.P.Cards.Find(x => x.id == id)).ToList();
            int cost = Num("CardPSkUpCost"), max = Num("CardPSkMax"), gap = Math.Max(1, Num("CardPSkUpExpGap"));
            if (k == null || k.generation >= max || ids.Count == 0 || ids.Count > 5 || sac.Any(x => !Free(c.P, x, k)) || c.P.Coin["GameCoin"] < cost)
                return Ok("CardPSkillUpResponse", new { success = false, same = 0 });
            int same = sac.Count(x => x.template == k.template || x.template == PSKUP_SP), exp = sac.Sum(x => At(ConfigList("CardPSkUpExpByInborn", 0), Inborn(x)));
            double fail = sac.Aggregate(1.0, (f, x) => f * (1 - Doubles("CardPSkUpChanceByInborn")[Math.Clamp(Inborn(x), 0, 5)]));
            bool filled = k.combinetimes % gap + exp >= gap, success = same > 0 || filled || System.Random.Shared.NextDouble() >= fail;
            k.combinetimes += exp;
            if (success) k.generation = Math.Min(max, k.generation + Math.Max(1, same));
            AddCoin(c.P, 1, -cost);
            var replies = new List<Reply> { Ok("CardPSkillUpResponse", new { success, same }) };
            replies.AddRange(RemoveCards(c.P, sac));
            replies.Add(CardReply(c.P, k.id));
            replies.Add(Ok("SyncParamResponse", Param(c.P)));
            return Multi(replies.ToArray());
        });
        // A card of the same template (or the special one) goes into this one for CardPlusCost and
        // (plus + 1) * CardPlusItemNeedAmount refresh cards.
        On("CardPlusRequest", c =>
        {
            Card k = c.P.Cards.Find(x => x.id == c.I("ID")), sac = c.P.Cards.Find(x => x.id == c.I("Sac"));
            if (Secret(c, "verify") != (c.I("ID") + c.I("Sac")).ToString()) return Error(8, "verify mismatch");
            int item = ItemOf(REFRESH_CARD, null), items = k == null ? 0 : (k.plus + 1) * Num("CardPlusItemNeedAmount");
            if (k == null || sac == null || k.plus >= Num("CardPlusMax") || !Free(c.P, sac, k) || (sac.template != k.template && sac.template != PLUS_SP)
                || c.P.Coin["GameCoin"] < At(ConfigList("CardPlusCost", 0), k.plus) || c.P.Items.GetValueOrDefault(item) < items)
                return Error(31, "this card cannot be plussed so");
            AddCoin(c.P, 1, -At(ConfigList("CardPlusCost", 0), k.plus));
            AddItem(c.P, item, -items);
            k.plus++;
            var replies = new List<Reply> { Ok("CardPlusResponse", new { }) };
            replies.AddRange(RemoveCards(c.P, new List<Card> { sac }));
            replies.AddRange(new[] { CardReply(c.P, k.id), ItemAll(c.P), Ok("SyncParamResponse", Param(c.P)) });
            return Multi(replies.ToArray());
        });
        // A refresh card rolls new growth points (lstat / REFRESH_MASK) and keeps the ones in force
        // (lstat % REFRESH_MASK) until the choice.
        On("CardRefreshRequest", c =>
        {
            Card k = c.P.Cards.Find(x => x.id == c.I("ID"));
            int item = ItemOf(REFRESH_CARD, null);
            if (k == null || c.P.Items.GetValueOrDefault(item) < 1) return Ok("CardRefreshResponse", new { success = false });
            AddItem(c.P, item, -1);
            for (int i = 0; i < k.lstat.Length; i++) k.lstat[i] = System.Random.Shared.Next(REFRESH_MASK) * REFRESH_MASK + k.lstat[i] % REFRESH_MASK;
            c.P.Ver[CARD]++;
            return Multi(Ok("CardRefreshResponse", new { success = true }), CardReply(c.P, k.id), ItemAll(c.P));
        });
        // Accept keeps the new roll, else the kept one comes back.
        On("CardRefreshSelect", c =>
        {
            Card k = c.P.Cards.Find(x => x.id == c.I("ID"));
            if (k == null || k.lstat.All(v => v / REFRESH_MASK == v % REFRESH_MASK)) return Error(32, "no refresh to choose");
            bool accept = (bool)c.J["Accept"];
            for (int i = 0; i < k.lstat.Length; i++)
            {
                int v = accept ? k.lstat[i] / REFRESH_MASK : k.lstat[i] % REFRESH_MASK;
                k.lstat[i] = v * REFRESH_MASK + v;
            }
            c.P.Ver[CARD]++;
            return CardReply(c.P, k.id);
        });
        // Glow slot index (open below the rank) takes option select of CardGlowTemplate index + 1
        // for (index + 1) * GLOW_TO_COST game coins.
        On("CardGlowRequest", c =>
        {
            Card k = c.P.Cards.Find(x => x.id == c.I("ID"));
            int index = c.I("index"), select = c.I("select"), cost = (index + 1) * GLOW_TO_COST;
            if (k == null || index < 0 || index >= k.rank || select < 0 || select >= (Template("CardGlowTemplate", index + 1)?["m_glows"]?.AsArray().Count ?? 0)
                || (index < k.glow.Length && k.glow[index] == select) || c.P.Coin["GameCoin"] < cost)
                return Error(33, "this glow cannot be set");
            if (k.glow.Length <= index) k.glow = k.glow.Concat(Enumerable.Repeat(-1, index + 1 - k.glow.Length)).ToArray();
            k.glow[index] = select;
            AddCoin(c.P, 1, -cost);
            c.P.Ver[CARD]++;
            return Multi(CardReply(c.P, k.id), Ok("SyncParamResponse", Param(c.P)));
        });
        // weaponid -1 takes the card's weapon off; else a weapon no other card holds goes on the
        // card (its old one comes off). Answered with the card, each weapon and card changed.
        On("WeaponExchangeRequest", c =>
        {
            Card k = c.P.Cards.Find(x => x.id == c.I("cardid"));
            int id = c.I("weaponid");
            Weapon w = c.P.Weapons.Find(x => x.m_id == id), old = k == null || k.eqs.Length == 0 ? null : c.P.Weapons.Find(x => x.m_id == k.eqs[0]);
            if (k == null || (id != -1 && (w == null || (w.m_usecard != -1 && w.m_usecard != k.id))))
                return Ok("WeaponExchangeResponse", new { success = false });
            if (old != null) old.m_usecard = -1;
            if (w != null) w.m_usecard = k.id;
            k.eqs = w == null ? new int[0] : new[] { w.m_id };
            c.P.Ver[CARD]++;
            c.P.Ver[WEAPON]++;
            var replies = new List<Reply> { Ok("WeaponExchangeResponse", new { success = true }), CardReply(c.P, k.id) };
            replies.AddRange(new[] { old, w }.Where(x => x != null).Distinct().Select(x => WeaponReply(c.P, x.m_id)));
            return Multi(replies.ToArray());
        });
    }

    static int Inborn(Card k) { return (int?)Template("PlayerTemplate", k.template)?["m_InBorn"] ?? 0; }

    // The exp a card's rank stops at: CardRankUpGap[rank] * (inborn + 1).
    static int Cap(Card k) { return At(ConfigList("CardRankUpGap", 0), k.rank) * (Inborn(k) + 1); }

    static int Num(string key) { return (int?)Config?[key] ?? 0; }

    static List<double> Doubles(string key) { return Config?[key] is JsonArray a ? a.Select(n => (double)n).ToList() : new List<double> { 0 }; }

    // The first item of that type (and value, when given).
    static int ItemOf(int type, int? value)
    {
        return Templates("ItemTemplate").Values.FirstOrDefault(t => EnumOf(t["m_itemType"], ItemTypes) == type && (value == null || (int?)t["value"] == value))?["m_id"]?.GetValue<int>() ?? 0;
    }

    // A need list ({x: item value, y: count}) as item id → count.
    static Dictionary<int, int> Needs(JsonNode list, int type)
    {
        return (list?.AsArray() ?? new JsonArray()).GroupBy(n => ItemOf(type, (int)n["x"])).ToDictionary(g => g.Key, g => g.Sum(n => (int)n["y"]));
    }

    // Pays cost game coins and the items, then changes the card; unpaid, it answers no success.
    static Reply Train(Player p, Card k, string protocol, int cost, Dictionary<int, int> need, Action change)
    {
        if (p.Coin["GameCoin"] < cost || need.Any(kv => kv.Key == 0 || p.Items.GetValueOrDefault(kv.Key) < kv.Value)) return Ok(protocol, new { success = false });
        AddCoin(p, 1, -cost);
        foreach (var kv in need) AddItem(p, kv.Key, -kv.Value);
        change();
        p.Ver[CARD]++;
        return Multi(Ok(protocol, new { success = true }), CardReply(p, k.id), ItemAll(p), Ok("SyncParamResponse", Param(p)));
    }

    // A card that may be given up for another: not that one, not locked or busy, not in a team,
    // without a weapon, not the leader.
    static bool Free(Player p, Card x, Card k)
    {
        return x != null && x != k && (x.flag & BUSY) == 0 && x.id != p.UseCard && !(x.eqs.Length > 0 && x.eqs[0] > 0) && !p.Party.Values.Any(l => l.Contains(x.id));
    }

    static IEnumerable<Reply> RemoveCards(Player p, List<Card> cards)
    {
        p.Cards.RemoveAll(cards.Contains);
        p.Ver[CARD]++;
        return cards.Select(x => CardReply(p, x.id)).ToList();
    }
}
