// The shop (daily counts, the secret stock and its refresh, buying by coin), the sign-in
// bonus, and the billing orders. Shop rows are read from ShopTemplate; a row paid for in SHOP
// coin (CoinDef.SHOP) is a paid item: it is never sold here but ordered through billing, and an
// order is delivered only when the store's receipt is verified, which this stand-in cannot do
// (it holds no store key), so paid orders stay unpaid and deliver nothing.
using System.Text.Json.Nodes;

partial class Player
{
    public DateTime ShopDay, SecretTil, SignDay;
    public Dictionary<int, int> ShopCounts = new Dictionary<int, int>();
    public List<int> Secret = new List<int>();
    public int SecretRefresh, ContinueSign, ContinueTake, MonthSign, MonthTake;
    public bool AdvanceTake, OnCardTake, VipTake;
    public Dictionary<int, string> Orders = new Dictionary<int, string>();
}

static partial class Game
{
    const int SECRET_SECONDS = 10800, SECRET_UNITS = 2, FREE_REFRESHES = 3, REFRESH_COST = 20, ADVANCE_LEVEL = 10;
    const int SECRET_TAG = 1, FREE_REFRESH = 14, SHOP_COIN = 2;
    const int BILLING_CANCEL = 1, BILLING_SUCCEED = 2, BILLING_NO_ORDER = 4, BILLING_NOT_MATCH = 5;
    static readonly string[] TargetTypes = { "MallCoin", "Coin", "Energy", "NotUse", "Item", "Card", "Gift", "OnCard" };
    static int orderId;

    static partial void Shop()
    {
        On("ShopCountQueryRequest", c => ShopCount(c.P));
        // The first FREE_REFRESHES refreshes of a day are free; then a shop refresh item is used,
        // else REFRESH_COST shop coins. Answered with the stock as it then is.
        On("ShopResetSecretRequest", c =>
        {
            Player p = c.P;
            ShopCount(p);
            int item = Templates("ItemTemplate").Values.FirstOrDefault(t => EnumOf(t["m_itemType"], ItemTypes) == FREE_REFRESH && (int?)t["value"] == SHOP_COIN)?["m_id"]?.GetValue<int>() ?? 0;
            bool ticket = p.SecretRefresh >= FREE_REFRESHES && p.Items.GetValueOrDefault(item) > 0;
            if (ticket) AddItem(p, item, -1);
            else if (p.SecretRefresh < FREE_REFRESHES) { }
            else if (p.Coin["ShopCoin"] >= REFRESH_COST) AddCoin(p, SHOP_COIN, -REFRESH_COST);
            else return ShopCount(p);
            p.SecretRefresh++;
            NewSecret(p);
            return ticket ? Multi(ShopCount(p), Ok("SyncParamResponse", Param(p)), ItemAll(p)) : Multi(ShopCount(p), Ok("SyncParamResponse", Param(p)));
        });
        On("ShopRequest", c =>
        {
            Player p = c.P;
            int id = c.I("template"), count = c.I("count");
            if (Secret(c, "verify") != (id * 2 + count).ToString()) return Error(8, "verify mismatch");
            ShopCount(p);
            JsonNode t = Template("ShopTemplate", id);
            var fail = Ok("ShopResponse", new { success = false });
            if (t == null || t["m_bEnable"]?.GetValue<bool>() != true || count < 1) return fail;
            int tag = (int?)t["TagIndex"] ?? 0, day = (int?)t["m_amountDay"] ?? 0, cost = EnumOf(t["m_costType"], CoinNames);
            int price = ((int?)t["m_costValue"] ?? 0) * count, value = ((int?)t["m_targetValue"] ?? 0), n = (value + ((int?)t["m_targetAdditionValue"] ?? 0)) * count;
            if (tag == SECRET_TAG && !p.Secret.Contains(id)) return fail;
            if (day > 0 && p.ShopCounts.GetValueOrDefault(id) + count > day + VipBuy(p, (int?)t["m_vipLimit"] ?? 0)) return fail;
            if ((bool?)c.J["bVip"] == true && t["canChargeByVip"]?.GetValue<bool>() != true) return fail;
            // CASH has no coin and SHOP-priced rows are paid items: neither is sold for coins.
            if (cost == SHOP_COIN || CoinKeys[cost] == null || p.Coin[CoinKeys[cost]] < price) return fail;
            var replies = new List<Reply>();
            switch (EnumOf(t["m_targetType"], TargetTypes))
            {
                case 0: AddCoin(p, SHOP_COIN, n); break;
                case 1: AddCoin(p, 1, n); break;
                case 2: if (Ap(p, out _) + n > MaxAP(p.Rank)) return fail; AddCoin(p, 3, n); break;
                case 4: AddItem(p, value, count); replies.Add(ItemAll(p)); break;
                case 5: for (int i = 0; i < count; i++) replies.Add(CardReply(p, AddCard(p, value, 0).id)); break;
                case 6: for (int i = 0; i < count; i++) replies.AddRange(GiveGift(p, value).Select(k => CardReply(p, k))); break;
                default: return fail;
            }
            AddCoin(p, cost, -price);
            p.ShopCounts[id] = p.ShopCounts.GetValueOrDefault(id) + count;
            replies.InsertRange(0, new[] { Ok("ShopResponse", new { success = true }), Ok("SyncParamResponse", Param(p)), ShopCount(p) });
            return Multi(replies.ToArray());
        });

        On("QuerySignRequest", c => SignReply(c.P));
        On("SignTakeRequest", c =>
        {
            Player p = c.P;
            SignIn(p);
            int i = c.I("index"), gift = 0, times = 1;
            List<int> cont = ConfigList("ContinueGift", 0), adv = ConfigList("AdvanceGift", 0), vip = ConfigList("VipGift", 0);
            JsonArray month = Template("StakeSignTemplate", DateTime.Now.Month)?["gifts"]?.AsArray(), dbl = Template("StakeSignTemplate", DateTime.Now.Month)?["VIPDouble"]?.AsArray();
            switch (c.I("type"))
            {
                case 0:
                    if (i >= 0 && i < p.ContinueSign && i < cont.Count && (p.ContinueTake & 1 << i) == 0) { gift = cont[i]; p.ContinueTake |= 1 << i; }
                    break;
                case 1:
                    if (i >= 0 && i < p.MonthSign && month != null && i < month.Count && (p.MonthTake & 1 << i) == 0)
                    {
                        gift = (int)month[i]["m_id"];
                        p.MonthTake |= 1 << i;
                        int v = dbl != null && i < dbl.Count ? (int)dbl[i] : 0;
                        if (v > 0 && p.VIP >= v) times = 2;
                    }
                    break;
                case 2:
                    if (p.Rank >= ADVANCE_LEVEL && !p.AdvanceTake) { gift = At(adv, p.Rank / 10 - 1); p.AdvanceTake = true; }
                    break;
                case 3:
                    if (DateTime.TryParse(p.OnCard, out DateTime until) && until.Date > DateTime.Today && !p.OnCardTake) { gift = (int?)Config?["OnCardGift"] ?? 0; p.OnCardTake = true; }
                    break;
                case 4:
                    if (!p.VipTake) { gift = At(vip, p.VIP); p.VipTake = true; }
                    break;
            }
            if (Template("GiftTemplate", gift) == null) return Multi(Ok("SignTakeResponse", new { success = false }), SignReply(p));
            var replies = new List<Reply>();
            for (int k = 0; k < times; k++) replies.AddRange(GiveGift(p, gift).Select(k => CardReply(p, k)));
            replies.InsertRange(0, new[] { Ok("SignTakeResponse", new { success = true }), Ok("SyncParamResponse", Param(p)), SignReply(p) });
            if (Template("GiftTemplate", gift)["m_bind_items"]?.AsArray().Count > 0) replies.Add(ItemAll(p));
            return Multi(replies.ToArray());
        });

        // An order for a paid item names one of GameConfig's CashItem products (the iOS build
        // adds ".ios").
        On("BillingOrderRequest", c =>
        {
            string product = c.S("productId") ?? "";
            bool known = Config?["CashItem"] is JsonArray items && items.Any(k => (string)k["itemName"] == product || (string)k["itemName"] + ".ios" == product);
            if (!known) return new { billingOrderID = -1 };
            c.P.Orders[++orderId] = product;
            return new { billingOrderID = orderId };
        });
        // The store's result for an order. A failed or cancelled purchase ends the order; a
        // purchase the store calls done still needs its receipt verified with the store's key,
        // which no stand-in holds, so it does not match and nothing is delivered.
        On("BillingExchangeRequest", c =>
        {
            int.TryParse(Secret(c, "oid"), out int oid);
            int code = c.I("billingCode");
            if (!c.P.Orders.ContainsKey(oid)) code = BILLING_NO_ORDER;
            else if (code == BILLING_SUCCEED) code = BILLING_NOT_MATCH;
            else c.P.Orders.Remove(oid);
            return new { curCash = c.P.Coin["ShopCoin"], billingCode = code, msg = "" };
        });
        // Polled after a purchase: an open order is still unpaid.
        On("CheckBilling2OkRequest", c => Ok("BillingCheckResponse", new { billingCode = c.P.Orders.Count > 0 ? BILLING_CANCEL : BILLING_NO_ORDER }));
    }

    // The extra daily buys a row's m_vipLimit gives at the player's VIP (GameConfig ShopVipLimit).
    static int VipBuy(Player p, int limit)
    {
        var pct = Config?["ShopVipLimit"] is JsonArray a ? a.Select(n => (double)n).ToList() : new List<double> { 0 };
        return (int)(limit * pct[Math.Min(p.VIP, pct.Count - 1)]);
    }

    // Counts start again each day; the secret stock is drawn again every SECRET_SECONDS.
    static Reply ShopCount(Player p)
    {
        if (p.ShopDay != DateTime.Today) { p.ShopDay = DateTime.Today; p.ShopCounts.Clear(); p.SecretRefresh = 0; }
        if (DateTime.Now >= p.SecretTil) { NewSecret(p); p.SecretTil = DateTime.Now.AddSeconds(SECRET_SECONDS); }
        return Ok("ShopCountQueryResponse", new
        {
            list = p.ShopCounts.Select(kv => new { templateid = kv.Key, count = kv.Value }),
            secretunit = p.Secret, seconds_passed = (int)(p.SecretTil - DateTime.Now).TotalSeconds, shop_refresh = p.SecretRefresh
        });
    }

    // SECRET_UNITS enabled secret-tab rows, at random.
    static void NewSecret(Player p)
    {
        p.Secret = Templates("ShopTemplate").Values.Where(t => (int?)t["TagIndex"] == SECRET_TAG && t["m_bEnable"]?.GetValue<bool>() == true)
            .Select(t => (int)t["m_id"]).OrderBy(_ => System.Random.Shared.Next()).Take(SECRET_UNITS).ToList();
    }

    // The first query of a day signs the player in: the streak goes on from yesterday (else starts
    // again), the month's count goes up (a new month starts from nothing), the daily bonuses open.
    static void SignIn(Player p)
    {
        if (p.SignDay == DateTime.Today) return;
        if (p.SignDay == DateTime.Today.AddDays(-1) && p.ContinueSign < ConfigList("ContinueGift", 0).Count) p.ContinueSign++;
        else if (p.SignDay != DateTime.Today.AddDays(-1)) { p.ContinueSign = 1; p.ContinueTake = 0; }
        if (p.SignDay.Month != DateTime.Today.Month || p.SignDay.Year != DateTime.Today.Year) { p.MonthSign = 0; p.MonthTake = 0; }
        p.MonthSign++;
        p.VipTake = p.OnCardTake = false;
        p.SignDay = DateTime.Today;
    }

    static Reply SignReply(Player p)
    {
        SignIn(p);
        return Ok("QuerySignResponse", new
        {
            continueSign = p.ContinueSign, continueTake = p.ContinueTake, monthSign = p.MonthSign, monthTake = p.MonthTake,
            advanceTake = p.AdvanceTake, oncardTake = p.OnCardTake, vipTake = p.VipTake, kp = KpTaken(p)
        });
    }
}
