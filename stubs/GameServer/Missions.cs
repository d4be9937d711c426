// Missions: the list and its checksum, the date sync (a new day resets the daily missions and
// counts the day's login), progress (QueryMissionValueResponse, counted as the client counts it)
// and claiming a cleared mission's gift. Templates come from the data folder's MissionTemplate.
using System.Text.Json.Nodes;

// A mission in MissionPacket's field order (the order the client's checksum serializes).
class Mission
{
    public int m_id, m_template, m_missionState, m_recordValue;
}

partial class Player
{
    public List<Mission> Missions = new List<Mission>();
    public DateTime MissionDay;
}

static partial class Game
{
    static readonly string[] MissionTypes = { "CLEARSTAGE", "CLEARSPECIALSTAGE", "LOGIN", "COSTMONEY", "PLAYERLEVEL", "GAINMONEY", "GALLERY",
        "MAINGARDENLEVEL", "SUBGARDENLEVEL", "ATTACK", "HEAL", "GIVEGIFT", "GARDENCROP", "CLEARSTAGE_TIME", "SWEEP", "STRONG", "ENCHANT",
        "MISSIONCLEAR", "TRAINTIME", "CARDRANKUP", "CLEAR_MAIN_STAGE_TIME", "CLEAR_EVENT_STAGE_TIME", "CLEAR_SPECIAL_STAGE_TIME" };
    static readonly string[] OpenTypes = { "EVERYDAY", "NORMAL", "EVENT", "FROM_START" };
    const int M_NEW = 0, M_CLEAR = 1, M_GETGIFT = 2, LOGIN = 2, GIVEGIFT = 11, GARDENCROP = 12;

    static partial void Missions()
    {
        On("QueryMissionAllRequest", c => MissionAll(c.P));
        On("QueryMissionCheckSumRequest", c => new { checksum = CheckSum(c.P.Ver[MISSION], c.P.Missions) });
        On("SyncMissionDateRequest", c =>
        {
            DateTime d = DateTime.Today;
            var replies = new List<Reply> { Ok("SyncMissionDateResponse", new { year = d.Year, month = d.Month, day = d.Day }) };
            if (c.P.MissionDay != d)
            {
                c.P.MissionDay = d;
                foreach (Mission m in c.P.Missions.Where(m => EnumOf(Template("MissionTemplate", m.m_template)?["m_opentype"], OpenTypes) == 0))
                    m.m_missionState = m.m_recordValue = 0;
                c.P.Ver[MISSION]++;
                replies.Add(MissionAll(c.P));
                replies.Add(MissionValue(c.P, LOGIN, 1));
            }
            return Multi(replies.ToArray());
        });
        // A cleared, open mission's gift: answers the claim, the mission, new cards, the parameters and the items.
        On("MissionGetGiftRequest", c =>
        {
            JsonNode t = Template("MissionTemplate", c.I("ID"));
            Mission m = c.P.Missions.Find(x => x.m_template == c.I("ID"));
            if (t == null || m == null || m.m_missionState != M_CLEAR || !(bool)t["m_isEnabled"] || !OpenByTime(c.P, t)) return Error(12, "the mission is not cleared");
            m.m_missionState = M_GETGIFT;
            c.P.Ver[MISSION]++;
            var replies = new List<Reply> { Ok("MissionGetGiftResponse", new { }), Ok("QuerySingleMissionResponse", new { m_mission = m, SVN = c.P.Ver[MISSION] }) };
            replies.AddRange(GiveGift(c.P, (int)t["m_giftID"]).Select(k => CardReply(c.P, k)));
            replies.Add(Ok("SyncParamResponse", Param(c.P)));
            replies.Add(ItemAll(c.P));
            return Multi(replies.ToArray());
        });
    }

    static Reply MissionAll(Player p) { return Ok("QueryMissionAllResponse", new { SVN = p.Ver[MISSION], list = p.Missions }); }

    static bool OpenByTime(Player p, JsonNode t)
    {
        DateTime now = DateTime.Now;
        switch (EnumOf(t["m_opentype"], OpenTypes))
        {
            case 2: return now >= DateTime.Parse((string)t["beginDate"]) && now < DateTime.Parse((string)t["endDate"]);
            case 3: return now < DateTime.Parse(p.RegisterDate).AddDays((int?)t["start_day"] ?? 0);
            default: return true;
        }
    }

    // Progress of a mission type by n: every template of the type gets its mission (new ones at 0),
    // and the new, open ones count n up to their target (values[0]), clearing at it or at once
    // when there is none. Answered as the client counts the same.
    static Reply MissionValue(Player p, int type, int n)
    {
        var pairs = new List<object>();
        foreach (var (id, t) in Templates("MissionTemplate").Where(kv => EnumOf(kv.Value["m_type"], MissionTypes) == type).OrderBy(kv => kv.Key))
        {
            Mission m = p.Missions.Find(x => x.m_template == id);
            if (m == null) p.Missions.Add(m = new Mission { m_id = p.Missions.Count + 1, m_template = id });
            pairs.Add(new { id = m.m_id, template = id });
            if (m.m_missionState != M_NEW || !OpenByTime(p, t)) continue;
            int target = t["values"]?.AsArray().Select(v => (int)v).FirstOrDefault(-1) ?? -1;
            if (target < 0 || m.m_recordValue + n >= target) { m.m_missionState = M_CLEAR; if (target >= 0) m.m_recordValue = target; }
            else m.m_recordValue += n;
        }
        p.Ver[MISSION]++;
        return Ok("QueryMissionValueResponse", new { mission = pairs, type, setValue = n, SVN = p.Ver[MISSION] });
    }
}
