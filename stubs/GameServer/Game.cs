// The game server's requests: one handler per protocol name, each computing its answer from the
// request and the player's in-memory record. The areas register their handlers in Login.cs,
// MainMenu.cs, Cards.cs and Items.cs; each other area implements its partial method
// below in a file of its own, and adds its record fields in a partial Player there.
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

record Reply(string Protocol, string Json);

// One request: the player (null before login), its JSON, and a new session id to hand out.
class Ctx
{
    public Player P;
    public JsonNode J;
    public string NewSid;
    public int I(string k) { return J[k] == null ? 0 : (int)J[k]; }
    public string S(string k) { return J[k] == null ? null : (string)J[k]; }
    public List<int> L(string k) { return J[k] == null ? new List<int>() : J[k].AsArray().Select(n => (int)n).ToList(); }
}

// A card in CardPacket's field order (the order the client's checksum serializes).
class Card
{
    public int id, template, rank, exp, flag, attribute, sklv, combinetimes, generation, con;
    public int[] stat = new int[7], lstat = new int[7], eqs = new int[0], glow = new int[0];
    public int pskill, plus;
}

partial class Player
{
    public string UserId, Nickname, Password, Key, RegisterDate, OnCard = "";
    public int InviteCode, Rank = 1, Exp, VIP, UseCard, RoomSize, BagSize, CardSize, WeaponSize, StackCharge, MaxPayment, NextId = 1;
    // Coins by SyncParamResponse's names; AP is the count at ApTime and grows by one every AP_SECONDS.
    public Dictionary<string, int> Coin = new Dictionary<string, int>();
    public DateTime ApTime = DateTime.Now;
    // Versions, in SyncVerResponse's order: Param, Card, Friend, Mail, Item, Party, Fav, Weapon,
    // Gate, Enchant, Garden, Mission. A change raises its area's version.
    public int[] Ver = Enumerable.Repeat(1, 12).ToArray();
    public List<Card> Cards = new List<Card>();
    public SortedDictionary<int, int> Items = new SortedDictionary<int, int>();
    public Dictionary<string, List<int>> Party = Enumerable.Range(1, 5).ToDictionary(i => "slot" + i, i => new List<int>());
    public List<int> Newbie = new List<int>();
}

static partial class Game
{
    public const int PARAM = 0, CARD = 1, MAIL = 3, ITEM = 4, PARTY = 5, FAV = 6, WEAPON = 7, GATE = 8, ENCHANT = 9, GARDEN = 10, MISSION = 11;
    public static int MinVer;
    public static JsonNode Config;
    static string dataRoot;
    static readonly Dictionary<string, Dictionary<int, JsonNode>> templates = new Dictionary<string, Dictionary<int, JsonNode>>();
    static readonly Dictionary<string, (Func<Ctx, object> f, bool open)> handlers = new Dictionary<string, (Func<Ctx, object>, bool)>();
    static readonly Dictionary<string, Player> players = new Dictionary<string, Player>(), sessions = new Dictionary<string, Player>();
    static readonly JsonSerializerOptions opts = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    static Game() { Login(); MainMenu(); Cards(); Items(); CardTraining(); Weapons(); Shop(); Draw(); Friends(); Clan(); Chat(); Mail(); Missions(); Gallery(); Garden(); Rooms(); Stages(); Battle(); PlayGround(); Newbie(); Settings(); }
    // Each area's handlers, written in its own file.
    static partial void CardTraining();
    static partial void Weapons();
    static partial void Shop();
    static partial void Draw();
    static partial void Friends();
    static partial void Clan();
    static partial void Chat();
    static partial void Mail();
    static partial void Missions();
    static partial void Gallery();
    static partial void Garden();
    static partial void Rooms();
    static partial void Stages();
    static partial void Battle();
    static partial void PlayGround();
    static partial void Newbie();
    static partial void Settings();

    // open: answered without a session (before login).
    static void On(string request, Func<Ctx, object> f, bool open = false) { handlers[request] = (f, open); }

    public static void LoadConfig(string data)
    {
        dataRoot = data ?? "";
        string path = Path.Combine(dataRoot, "Settings", "GameConfig.json");
        if (File.Exists(path)) Config = JsonNode.Parse(File.ReadAllText(path)) is JsonArray a && a.Count > 0 ? a[0] : null;
        if (Config == null) Console.WriteLine("No GameConfig in " + path + ": new players start with the defaults (card template 1).");
    }

    static List<int> ConfigList(string key, int fallback)
    {
        return Config?[key] is JsonArray a ? a.Select(n => (int)n).ToList() : new List<int> { fallback };
    }

    // The entries of the data folder's Settings/<type>.json by m_id.
    static Dictionary<int, JsonNode> Templates(string type)
    {
        if (!templates.TryGetValue(type, out var t))
        {
            string path = Path.Combine(dataRoot, "Settings", type + ".json");
            t = templates[type] = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsArray()
                .Where(n => n?["m_id"] != null).DistinctBy(n => (int)n["m_id"]).ToDictionary(n => (int)n["m_id"]) : new Dictionary<int, JsonNode>();
        }
        return t;
    }

    static JsonNode Template(string type, int id) { return Templates(type).GetValueOrDefault(id); }

    // An enum value written as a number or by name.
    static int EnumOf(JsonNode n, string[] names)
    {
        return n == null ? 0 : n.GetValueKind() == JsonValueKind.String ? Array.IndexOf(names, (string)n) : (int)n;
    }

    // The answer's protocol is the request's with "Request" turned into "Response", unless the
    // handler gives a Reply of its own.
    public static Reply Handle(string protocol, string json, string sid, out string newSid)
    {
        newSid = null;
        if (protocol == null || !handlers.TryGetValue(protocol, out var h)) return Error(404, "unknown protocol " + protocol);
        var c = new Ctx { J = JsonNode.Parse(string.IsNullOrEmpty(json) ? "{}" : json) };
        if (sid != null) sessions.TryGetValue(sid, out c.P);
        if (c.P == null && !h.open) return Error(401, "not logged in");
        object r = h.f(c);
        newSid = c.NewSid;
        return r as Reply ?? Ok(protocol.EndsWith("Request") ? protocol[..^7] + "Response" : protocol, r);
    }

    public static Reply Ok(string protocol, object body) { return new Reply(protocol, JsonSerializer.Serialize(body, opts)); }

    public static Reply Error(int code, string msg) { return Ok("ErrorResponse", new { code, msg }); }

    // Several answers in one, split by the client's MultiResponse handler.
    static Reply Multi(params Reply[] rs) { return Ok("MultiResponse", new { Protocols = rs.Select(r => r.Protocol), JSONStrs = rs.Select(r => r.Json) }); }

    // The client's checksum: MD5 of its JSON of {SVN, list} with a space after every ':' and ','.
    static string CheckSum(int svn, object list)
    {
        string j = JsonSerializer.Serialize(new { SVN = svn, list }, opts).Replace(":", ": ").Replace(",", ", ");
        return Content.Md5(Encoding.UTF8.GetBytes(j));
    }

    static string Random(int n)
    {
        const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnpqrstuvwxyz23456789";
        return new string(Enumerable.Range(0, n).Select(_ => chars[System.Random.Shared.Next(chars.Length)]).ToArray());
    }

    static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }

    // AES-128-CBC, PKCS7, base64, as the client's EncryptAES.
    static string Encrypt(string key, string text)
    {
        using var aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes(key);
        return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), Encoding.UTF8.GetBytes(IV)));
    }

    static string Decrypt(string key, string text)
    {
        using var aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes(key);
        return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), Encoding.UTF8.GetBytes(IV)));
    }

    // A value the client sent through SecretEncrypt.Encrypt, read with the player's session key.
    static string Secret(Ctx c, string k)
    {
        try { return Decrypt(c.P.Key, c.S(k)); } catch { return null; }
    }
}
