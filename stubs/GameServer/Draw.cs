// The card draw. DrawTemplate's first entry is the coin draw (DrawManager.m_coindrawid); any
// later entry is the running draw event. A draw costs DRAW_COST shop coins, ten cost nine times
// that (the client checks the same), and gives cards of the draw's pictured characters
// (m_iconR4, m_iconR3) at random, each with its DrawRoleTemplate passive index. Answered with
// the parameters, the new cards, then the draw.
using System.Text.Json.Nodes;

static partial class Game
{
    const int DRAW_COST = 5;

    static partial void Draw()
    {
        On("QueryDrawEventRequest", c => new { id = DrawEvent() });
        On("DrawOneRequest", c => DrawCards(c, 1));
        On("DrawTenRequest", c => DrawCards(c, 10));
    }

    static int DrawEvent()
    {
        var ids = Templates("DrawTemplate").Keys.Order().ToList();
        return ids.Count > 1 ? ids[^1] : 0;
    }

    static Reply DrawCards(Ctx c, int n)
    {
        Player p = c.P;
        int id = c.I("drawid"), cost = DRAW_COST * (n == 1 ? 1 : 9);
        JsonNode t = Template("DrawTemplate", id);
        if (t == null || id != Templates("DrawTemplate").Keys.Min() && id != DrawEvent()) return Error(12, "no such draw");
        var pool = new[] { "m_iconR4", "m_iconR3" }.SelectMany(k => t[k]?.AsArray().Select(x => (int)x) ?? new int[0]).ToList();
        if (pool.Count == 0) return Error(12, "nothing to draw");
        if (p.Coin["ShopCoin"] < cost) return Error(13, "not enough shop coins");
        if (p.Cards.Count + n > p.CardSize + SIZE_DEFAULT) return Error(14, "the card bag is full");
        AddCoin(p, SHOP_COIN, -cost);
        var ids = Enumerable.Range(0, n).Select(_ =>
        {
            Card k = AddCard(p, pool[System.Random.Shared.Next(pool.Count)], 0);
            k.pskill = (int?)Template("DrawRoleTemplate", k.template)?["m_passiveIndex"] ?? 0;
            return k.id;
        }).ToList();
        var replies = ids.Select(k => CardReply(p, k)).Prepend(Ok("SyncParamResponse", Param(p))).ToList();
        replies.Add(n == 1 ? Ok("DrawOneResponse", new { m_card = ids[0] }) : Ok("DrawTenResponse", new { cardlist = ids }));
        return Multi(replies.ToArray());
    }
}
