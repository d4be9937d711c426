// The mailbox. A gift is either a GiftTemplate sent by its GiftType (official, friend,
// mission, shop; icon the sender's id for a friend's) or a custom one listing CustomGiftType
// entries (coin of CoinDef index, card, weapon or item of template index, or a gift template; count
// each). A take gives the contents and removes the gifts; no ids at all takes every gift. A test's
// own call ("TestGift": user, type, index, count) puts a custom gift in a player's mailbox.
static partial class Game
{
    // CUSTOM_ICON: the GiftTemplate whose picture a custom gift shows (the one MailUnit shows too).
    const int GIFT_DAYS = 7, C_COIN = 0, C_CARD = 1, C_WEAPON = 2, C_ITEM = 3, C_GIFT = 4, CUSTOM_ICON = 10000;

    static partial void Mail()
    {
        On("GiftListRequest", c => GiftList(c.P));
        // Over the gifts in the client's order: the plain ones, then the custom ones, each by id.
        On("GiftCheckSumRequest", c => new { checksum = CheckSum(c.P.Ver[MAIL], c.P.Gifts.OrderBy(g => g.bCustom).ThenBy(g => g.id)) });
        // Answers the take, the new gift list, then the items, new cards and weapons, and parameters that changed.
        On("GiftTakeRequest", c =>
        {
            List<int> take = c.L("take"), ctake = c.L("ctake");
            var gifts = c.P.Gifts.Where(g => take.Count + ctake.Count == 0 || (g.bCustom ? ctake : take).Contains(g.id)).ToList();
            if (gifts.Count == 0) return Ok("GiftTakeResponse", new { success = false });
            var made = new List<Reply>();
            int items = c.P.Ver[ITEM], param = c.P.Ver[PARAM];
            foreach (Gift g in gifts)
            {
                if (!g.bCustom) made.AddRange(GiveGift(c.P, g.index[0]).Select(k => CardReply(c.P, k)));
                else for (int i = 0; i < g.type.Count; i++)
                    {
                        if (g.type[i] == C_COIN) AddCoin(c.P, g.index[i], g.count[i]);
                        else if (g.type[i] == C_ITEM) AddItem(c.P, g.index[i], g.count[i]);
                        else for (int n = 0; n < g.count[i]; n++)
                                if (g.type[i] == C_CARD) made.Add(CardReply(c.P, AddCard(c.P, g.index[i], 0).id));
                                else if (g.type[i] == C_WEAPON) made.Add(WeaponReply(c.P, AddWeapon(c.P, g.index[i]).m_id));
                                else if (g.type[i] == C_GIFT) made.AddRange(GiveGift(c.P, g.index[i]).Select(k => CardReply(c.P, k)));
                    }
                c.P.Gifts.Remove(g);
            }
            c.P.Ver[MAIL]++;
            var replies = new List<Reply> { Ok("GiftTakeResponse", new { success = true }), GiftList(c.P) };
            if (c.P.Ver[ITEM] != items) replies.Add(ItemAll(c.P));
            replies.AddRange(made);
            if (c.P.Ver[PARAM] != param) replies.Add(Ok("SyncParamResponse", Param(c.P)));
            return Multi(replies.ToArray());
        });
        On("TestGift", c =>
        {
            if (!players.TryGetValue(c.S("user") ?? "", out Player p)) return Error(30, "no such player");
            var g = new Gift { bCustom = true, id = p.NextGiftId++, type = c.L("type"), index = c.L("index"), count = c.L("count"), icon = CUSTOM_ICON, title = "Test", content = "Test gift", expireDate = Expiry() };
            p.Gifts.Add(g);
            p.Ver[MAIL]++;
            return new { id = g.id };
        }, true);
    }

    // A GiftTemplate gift of that GiftType in p's mailbox.
    static void AddGift(Player p, int giftType, int template, int icon)
    {
        p.Gifts.Add(new Gift { id = p.NextGiftId++, type = new List<int> { giftType }, index = new List<int> { template }, count = new List<int> { 1 }, icon = icon, expireDate = Expiry() });
        p.Ver[MAIL]++;
    }

    static string Expiry() { return DateTime.Now.AddDays(GIFT_DAYS).ToString("yyyy-MM-dd HH:mm:ss"); }

    // GiftListResponse in compressed form: flags and numbers in c, lists in t, texts in d, expiry in e.
    static Reply GiftList(Player p)
    {
        return Ok("GiftListResponse", new
        {
            SVN = p.Ver[MAIL],
            list = p.Gifts.Select(g => new { c = new[] { g.bCustom ? 1 : 0, g.id, g.icon }, d = new[] { g.title, g.content }, t = new[] { g.type, g.index, g.count }, e = g.expireDate })
        });
    }
}

// GiftPacket's fields in its order (the order the client's checksum serializes).
class Gift
{
    public bool bCustom;
    public int id;
    public List<int> type, index, count;
    public int icon;
    public string title = "", content = "", expireDate = "";
}

partial class Player
{
    public List<Gift> Gifts = new List<Gift>();
    public int NextGiftId = 1;
}
