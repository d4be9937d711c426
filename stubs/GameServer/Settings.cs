// The sign-in bonus (keys, KP) and the watched ads. The bonus windows are GameConfig's
// KP_Time ("HH:mm", today) and KP_delay_seconds: window i can be taken once a day, while now is
// between its start and start + delay; the taken windows are the bits of QuerySignResponse.kp.
// A take adds KP_BONUS keys. A finished ad (ADReturnRequest.type) is counted in the record.
using System.Text.Json.Nodes;

partial class Player
{
    public DateTime KpDay;
    public int KpTaken; // bit i: window i taken on KpDay
    public Dictionary<int, int> Ads = new Dictionary<int, int>();
}

static partial class Game
{
    const int KP_BONUS = 1;

    static partial void Settings()
    {
        On("GetKPRequest", c =>
        {
            int i = c.I("index"), taken = KpTaken(c.P);
            var times = Config?["KP_Time"]?.AsArray().Select(n => (string)n).ToList() ?? new List<string>();
            double delay = (double?)Config?["KP_delay_seconds"] ?? 0;
            bool due = i >= 0 && i < times.Count && DateTime.TryParse(times[i], out DateTime start)
                && DateTime.Now >= start && (DateTime.Now - start).TotalSeconds <= delay && (taken & (1 << i)) == 0;
            if (!due) return Ok("GetKPResponse", new { success = false });
            c.P.KpTaken = taken | (1 << i);
            c.P.Coin["KP"] += KP_BONUS;
            c.P.Ver[PARAM]++;
            return Multi(Ok("GetKPResponse", new { success = true }), Ok("SyncParamResponse", Param(c.P)), SignReply(c.P));
        });
        On("ADReturnRequest", c =>
        {
            int type = c.I("type");
            return new { amount = c.P.Ads[type] = c.P.Ads.GetValueOrDefault(type) + 1 };
        });
    }

    // Today's taken windows (none on a new day).
    static int KpTaken(Player p)
    {
        if (p.KpDay != DateTime.Today) { p.KpDay = DateTime.Today; p.KpTaken = 0; }
        return p.KpTaken;
    }
}
