// Battle. A reborn in a prepared battle takes one REBORN item, or GameConfig's RebornCoin
// shop coins; errorMsg names the ErrorCode string of a refusal. A won battle (its statistic id the
// prepared one's) pays the stage's drops and ap * 10 player exp, as a sweep run does; the stage's
// first win pays its drops once more as the first-pass bonus. The stage is kept as cleared (its
// wins in m_time, its group's open style), which opens the next main stage of its group.
using System.Text.Json.Nodes;

static partial class Game
{
    static partial void Battle()
    {
        On("QueryGateAllRequest", c => new { SVN = c.P.Ver[GATE], list = c.P.Gates.Values });
        On("QueryStageCheckSumRequest", c => new { checksum = CheckSum(c.P.Ver[GATE], c.P.Gates.Values) });
        On("BattleEndRequest", c =>
        {
            JsonNode st = Template("LittleStageTemplate", c.P.Battle);
            if (st == null || c.I("statisticId") != c.P.Statistic) return Error(31, "no battle to end");
            int exp = 10 * ((int?)st["ap"] ?? 0);
            AddExp(c.P, exp);
            var drops = PayDrops(c.P, st);
            bool first = !c.P.Gates.ContainsKey(c.P.Battle);
            var firstDrops = first ? PayDrops(c.P, st) : new List<object>();
            if (first)
            {
                JsonNode group = Templates("BigStageTemplate").Values.FirstOrDefault(b => b["stagelist"]?.AsArray().Any(x => (int)x == c.P.Battle) == true);
                c.P.Gates[c.P.Battle] = new Gate { m_template = c.P.Battle, m_stageStyle = EnumOf(group?["open_way"]?["style"], new[] { "EVERYDAY", "MAINSTAGE", "EVERYWEEK", "BYDATE", "EVERYDAYRESET" }), m_success = true };
            }
            Gate gate = c.P.Gates[c.P.Battle];
            gate.m_time++;
            c.P.Ver[GATE]++;
            c.P.Battle = 0;
            return Multi(Ok("SyncParamResponse", Param(c.P)), ItemAll(c.P), Ok("QueryEnchantStoneAllResponse", new { SVN = c.P.Ver[ENCHANT], list = c.P.Stones }),
                Ok("QuerySingleStageResponse", new { m_stage = gate, SVN = c.P.Ver[GATE], open_type = gate.m_stageStyle }),
                Ok("BattleEndResponse", new { item = drops, firstitem = firstDrops, bigstageitem = new object[0], exp, coinTP = 0 }));
        });
        On("RebornRequest", c =>
        {
            int item = Templates("ItemTemplate").Values.Where(t => (string)t["m_itemType"] == "REBORN").Select(t => (int)t["m_id"]).FirstOrDefault(i => c.P.Items.ContainsKey(i));
            int coins = (int?)Config?["RebornCoin"] ?? 0;
            bool byItem = c.J["rebornByItem"]?.GetValue<bool>() == true;
            if (c.P.Battle == 0 || (byItem ? item == 0 : c.P.Coin["ShopCoin"] < coins))
                return new { pass = false, errorMsg = c.P.Battle == 0 ? "NO_BATTLE" : "NOT_ENOUGH" };
            if (byItem) AddItem(c.P, item, -1);
            else { c.P.Coin["ShopCoin"] -= coins; c.P.Ver[PARAM]++; }
            return Multi(byItem ? ItemAll(c.P) : Ok("SyncParamResponse", Param(c.P)), Ok("RebornResponse", new { pass = true, errorMsg = "" }));
        });
    }
}

class Gate
{
    public int m_template, m_time, m_stageStyle;
    public bool m_success;
}

partial class Player
{
    public Dictionary<int, Gate> Gates = new Dictionary<int, Gate>();
}
