// Version touch, new-player check, register, login, and the version and data sync that
// follows the login.
using System.Text;
using System.Text.Json.Nodes;

static partial class Game
{
    // The client's IV for a login time whose milliseconds are 0 (its IV table's first entry); the
    // login time is sent to the second, so that is always the one.
    const string IV = "jw9ej34mblao342j";

    static void Login()
    {
        On("TouchServerRequest", c => new { Success = c.I("ver") >= MinVer, Future = false }, true);
        On("SimpleIsNewRequest", c =>
        {
            players.TryGetValue(c.S("user_id") ?? "", out Player p);
            return new { isNew = p == null, nickName = p?.Nickname ?? "" };
        }, true);
        On("SimpleRegisterRequest", c =>
        {
            string id = c.S("user_id"), name = c.S("nickname") ?? "";
            if (string.IsNullOrEmpty(id)) return Error(1, "no user_id");
            if (players.ContainsKey(id)) return Error(2, "already registered");
            if (name.Length < 1 || name.Length > 8) return Error(3, "nickname must be 1 to 8 characters");
            Player p = NewPlayer(id, name);
            return Ok("RegisterResponse", new { account = p.UserId, password = p.Password, inviteCode = p.InviteCode });
        }, true);
        On("SimpleLoginRequest", c =>
        {
            if (!players.TryGetValue(c.S("user_id") ?? "", out Player p)) return Error(4, "not registered");
            // The session key is key2 with key1's first two letters at places 2 and 8, as
            // SecretEncrypt.Init makes it; key3 is the billing key encrypted with it.
            string k1 = c.S("key1") ?? "", key2 = Random(16);
            if (k1.Length < 2) return Error(5, "no key1");
            var k = new StringBuilder(key2);
            k[2] = k1[0];
            k[8] = k1[1];
            p.Key = k.ToString();
            c.NewSid = Random(24);
            sessions[c.NewSid] = p;
            return Ok("LoginResponse", new
            {
                nickname = p.Nickname, key2, key3 = Encrypt(p.Key, "billing-" + p.UserId),
                logintime = Now(), inviteCode = p.InviteCode, registerDate = p.RegisterDate
            });
        }, true);

        On("SyncVerRequest", c =>
        {
            int[] v = c.P.Ver;
            return new
            {
                ParamVer = v[0], CardVer = v[1], FriendVer = v[2], MailVer = v[3], ItemVer = v[4], PartyVer = v[5],
                FavVer = v[6], WeaponVer = v[7], GateVer = v[8], EnchantVer = v[9], GardenVer = v[10], MissionVer = v[11]
            };
        });
        On("SyncParamRequest", c => Param(c.P));

        // Full lists and their checksums, by area; cards, gallery and weapons in compressed form.
        On("QueryCardAllRequest", c => new { SVN = c.P.Ver[CARD], list = c.P.Cards.Select(Compress) });
        On("QueryCardCheckSumRequest", c => new { checksum = CheckSum(c.P.Ver[CARD], c.P.Cards) });
        On("QueryCardSingleRequest", c => CardReply(c.P, c.I("ID")));
        foreach (var (request, response, ver) in new[] { ("QueryRandomItemAll", "QueryRandomItem", ITEM) })
        {
            On(request + "Request", c => new { SVN = c.P.Ver[ver], list = new object[0] });
            On(response + "CheckSumRequest", c => new { checksum = CheckSum(c.P.Ver[ver], new object[0]) });
        }
        On("GiftRequest", c => new { SVN = c.P.Ver[MAIL], remove_gift = c.I("ID"), remove_custom = false });
        On("QueryPartyRequest", c => new { SVN = c.P.Ver[PARTY], party = c.P.Party });
        On("ModPartyRequest", c =>
        {
            if (c.J["party"] is JsonObject party)
                foreach (var (k, v) in party) c.P.Party[k] = v.AsArray().Select(n => (int)n).ToList();
            return new { SVN = ++c.P.Ver[PARTY] };
        });
        On("QueryNewbieRequest", c => new { list = c.P.Newbie });
        On("SyncNewbieRequest", c => new { list = c.P.Newbie = c.L("list") });
        // The areas this record does not fill yet answer what it holds: nothing.
        On("QueryPlayGroundRequest", c => new { scores = new object[0] });
        On("QuerySweepRequest", c => new { sweep = 0 });
    }

    // A new player's record: coins from the server's defaults (GameConfig holds none), cards from
    // GameConfig's InitCardIds and InitCardAttributes, the first of them as leader and
    // the first five as the first team.
    static Player NewPlayer(string id, string name)
    {
        var p = new Player { UserId = id, Nickname = name, Password = Random(12), RegisterDate = Now() };
        do p.InviteCode = System.Random.Shared.Next(100000000, 1000000000); while (players.Values.Any(x => x.InviteCode == p.InviteCode));
        foreach (var (k, v) in new[] { ("AP", MaxAP(1)), ("FP", 0), ("TP", 100 + 10), ("GP", 0), ("KP", 5), ("PP", 0), ("GameCoin", 1000), ("ShopCoin", 10), ("Soul", 0), ("Iron", 0) })
            p.Coin[k] = v;
        List<int> ids = ConfigList("InitCardIds", 1), attrs = ConfigList("InitCardAttributes", 0);
        for (int i = 0; i < ids.Count; i++) AddCard(p, ids[i], i < attrs.Count ? attrs[i] : 0);
        p.UseCard = p.Cards.Count > 0 ? p.Cards[0].id : 0;
        p.Party["slot1"] = p.Cards.Take(5).Select(k => k.id).ToList();
        players[id] = p;
        return p;
    }

    static Card AddCard(Player p, int template, int attribute)
    {
        var card = new Card { id = p.NextId++, template = template, attribute = attribute, pskill = 1 }; // a new card's passive skill: the first passive index
        p.Cards.Add(card);
        p.Ver[CARD]++;
        return card;
    }

    static object Compress(Card k)
    {
        return new
        {
            c = new[] { k.id, k.template, k.rank, k.exp, k.flag, k.attribute, k.sklv, k.combinetimes, k.generation, k.con, k.pskill, k.plus },
            d = new[] { k.stat, k.lstat, k.eqs, k.glow }
        };
    }

    // QueryCardResponse for one card: the card, or remove_card with its id when it is gone.
    static Reply CardReply(Player p, int id)
    {
        Card card = p.Cards.Find(k => k.id == id);
        object body = card == null ? new { SVN = p.Ver[CARD], remove_card = id } : new { SVN = p.Ver[CARD], card, remove_card = -1 };
        return Ok("QueryCardResponse", body);
    }

    // The gallery holds one entry (template, type, value, maxrank, take) per card template and
    // attribute the player holds.
    static List<int[]> Gallery(Player p)
    {
        return p.Cards.GroupBy(k => (k.template, k.attribute)).OrderBy(g => g.Key)
            .Select(g => new[] { g.Key.template, g.Key.attribute, 0, g.Max(k => k.rank), 0 }).ToList();
    }
}
