// The main menu's profile values, rename, leader change and stamina (AP) sync.
static partial class Game
{
    const int AP_SECONDS = 300; // one AP comes back every five minutes

    static int MaxAP(int rank) { return 50 + rank; }

    static void MainMenu()
    {
        On("SyncAPRequest", c =>
        {
            int ap = Ap(c.P, out int passed);
            return new { time = Now(), ap, passedSecond = passed, pp = c.P.Coin["PP"], pp_passedSecond = 0 };
        });
        On("ChangeNickNameRequest", c =>
        {
            string name = c.S("newName") ?? "";
            if (name.Length < 1 || name.Length > 8) return Error(3, "nickname must be 1 to 8 characters");
            c.P.Nickname = name;
            c.P.Ver[PARAM]++;
            return new { newName = name };
        });
        // The leader change answers UserCardResponse and the new parameters, so UseCard shows.
        On("UserCardRequest", c =>
        {
            if (!c.P.Cards.Exists(k => k.id == c.I("ID"))) return Error(7, "no such card");
            c.P.UseCard = c.I("ID");
            c.P.Ver[PARAM]++;
            return Multi(Ok("UserCardResponse", new { }), Ok("SyncParamResponse", Param(c.P)));
        });
    }

    // AP now: the stored count plus one for each AP_SECONDS since ApTime, up to the rank's max;
    // passed is the seconds already run toward the next one.
    static int Ap(Player p, out int passed)
    {
        int max = MaxAP(p.Rank), secs = (int)(DateTime.Now - p.ApTime).TotalSeconds;
        passed = 0;
        if (p.Coin["AP"] + secs / AP_SECONDS >= max)
        {
            p.Coin["AP"] = Math.Max(p.Coin["AP"], max);
            p.ApTime = DateTime.Now;
        }
        else
        {
            p.Coin["AP"] += secs / AP_SECONDS;
            p.ApTime = p.ApTime.AddSeconds(secs / AP_SECONDS * AP_SECONDS);
            passed = secs % AP_SECONDS;
        }
        return p.Coin["AP"];
    }

    // SyncParamResponse from the record.
    static Dictionary<string, object> Param(Player p)
    {
        Ap(p, out _);
        var d = new Dictionary<string, object> { ["SVN"] = p.Ver[PARAM] };
        foreach (var kv in p.Coin) d[kv.Key] = kv.Value;
        d["Exp"] = p.Exp; d["Rank"] = p.Rank;
        d["RoomSize"] = p.RoomSize; d["BagSize"] = p.BagSize; d["CardSize"] = p.CardSize; d["WeaponSize"] = p.WeaponSize;
        d["UseCard"] = p.UseCard; d["VIP"] = p.VIP;
        d["stackCharge"] = p.StackCharge; d["limitStackCharge"] = 0; d["MaxPayment"] = p.MaxPayment; d["OnCard"] = p.OnCard;
        return d;
    }
}
