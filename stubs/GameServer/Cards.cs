// The card bag: lock, sell, expand (card queries are in Login.cs).
static partial class Game
{
    const int EXPAND_COST = 5, EXPAND_STEP = 5, SIZE_DEFAULT = 50, SIZE_LIMIT = 300;
    const int LOCK = 0x08, BUSY = 0x02 | 0x08 | 0x10 | 0x20; // locked, in a team, a garden or a room

    static void Cards()
    {
        // Answered with the card as it now is.
        On("CardLockRequest", c =>
        {
            Card card = c.P.Cards.Find(k => k.id == c.I("ID"));
            if (card == null) return Error(7, "no such card");
            card.flag = (bool)c.J["bLock"] ? card.flag | LOCK : card.flag & ~LOCK;
            c.P.Ver[CARD]++;
            return CardReply(c.P, card.id);
        });
        // Pays the Soul price of each card (by generation, else by the template's InBorn) that no
        // team, lock or weapon holds (Free, in CardTraining.cs), and answers the sale, each removed
        // card and the new parameters.
        On("SellCardRequest", c =>
        {
            List<int> ids = c.L("list");
            if (Secret(c, "verify") != ids.Count.ToString()) return Error(8, "verify mismatch");
            var cards = ids.Distinct().Select(id => c.P.Cards.Find(k => k.id == id)).ToList();
            if (ids.Count == 0 || cards.Any(k => !Free(c.P, k, null)))
                return Error(9, "a card cannot be sold");
            List<int> byGen = ConfigList("CardSellSoulByGeneration", 100), byInborn = ConfigList("CardSellSoulByInborn", 100);
            int soul = cards.Sum(k => k.generation > 0 ? At(byGen, k.generation) : At(byInborn, (int?)Template("PlayerTemplate", k.template)?["m_InBorn"] ?? 0));
            c.P.Coin["Soul"] += soul;
            c.P.Cards.RemoveAll(cards.Contains);
            c.P.Ver[CARD]++;
            c.P.Ver[PARAM]++;
            var replies = new List<Reply> { Ok("SellCardResponse", new { Soul = soul, Game = 0 }) };
            replies.AddRange(cards.Select(k => CardReply(c.P, k.id)));
            replies.Add(Ok("SyncParamResponse", Param(c.P)));
            return Multi(replies.ToArray());
        });
        On("ExpandCardSizeRequest", c => Expand(c.P, "ExpandCardSizeResponse", ref c.P.CardSize));
    }

    // Buys EXPAND_STEP more places for EXPAND_COST shop coins, up to SIZE_LIMIT with the default.
    static Reply Expand(Player p, string protocol, ref int size)
    {
        if (p.Coin["ShopCoin"] < EXPAND_COST || size + SIZE_DEFAULT >= SIZE_LIMIT) return Ok(protocol, new { success = false });
        p.Coin["ShopCoin"] -= EXPAND_COST;
        size += EXPAND_STEP;
        p.Ver[PARAM]++;
        return Multi(Ok(protocol, new { success = true }), Ok("SyncParamResponse", Param(p)));
    }

    static int At(List<int> list, int i) { return list[Math.Clamp(i, 0, list.Count - 1)]; }
}
