// The mini-games' scores. Each game keeps today's best (dailyMax) and the stack of the
// earlier days' bests of this week (weeks start on Monday); a new day stacks the last day's best, a
// new week starts the stack afresh. A new best of the match game passes GameConfig's MatchConfig
// tiers: each tier reached for the first time today sends its gift to the mailbox (official); a
// week's total (stack and last best) sends the gift of the MatchWeekConfig band it ended in. The
// score update is answered with the scores, as the query is.
using System.Text.Json.Nodes;

class PlayScore
{
    public int gameType, dailyMax, stack;
    [System.Text.Json.Serialization.JsonIgnore] public DateTime Day = DateTime.Today;
}

partial class Player
{
    public Dictionary<int, PlayScore> Play = new Dictionary<int, PlayScore>();
}

static partial class Game
{
    const int MATCH = 0, OFFICIAL = 0;

    static partial void PlayGround()
    {
        On("QueryPlayGroundRequest", c => Scores(c.P));
        On("UpdatePlayGroundScoreRequest", c =>
        {
            int type = c.I("gameType"), score = c.I("score");
            if (!c.P.Play.TryGetValue(type, out PlayScore s)) s = c.P.Play[type] = new PlayScore { gameType = type };
            NewDay(c.P, s);
            if (score > s.dailyMax)
            {
                if (type == MATCH)
                    foreach (JsonNode t in Tiers("MatchConfig").Where(t => (int)t["score"] > s.dailyMax && (int)t["score"] <= score))
                        AddGift(c.P, OFFICIAL, (int)t["giftID"], 0);
                s.dailyMax = score;
            }
            return Ok("QueryPlayGroundResponse", Scores(c.P));
        });
    }

    static object Scores(Player p)
    {
        foreach (PlayScore s in p.Play.Values) NewDay(p, s);
        return new { scores = p.Play.Values };
    }

    static JsonArray Tiers(string key) { return Config?[key] as JsonArray ?? new JsonArray(); }

    static DateTime WeekOf(DateTime d) { return d.AddDays(-(((int)d.DayOfWeek + 6) % 7)); }

    static void NewDay(Player p, PlayScore s)
    {
        if (s.Day == DateTime.Today) return;
        if (WeekOf(s.Day) == WeekOf(DateTime.Today)) s.stack += s.dailyMax;
        else
        {
            int total = s.stack + s.dailyMax;
            JsonNode band = s.gameType == MATCH ? Tiers("MatchWeekConfig").LastOrDefault(t => (int)t["score"] <= total) : null;
            if (band != null) AddGift(p, OFFICIAL, (int)band["giftID"], 0);
            s.stack = 0;
        }
        s.dailyMax = 0;
        s.Day = DateTime.Today;
    }
}
