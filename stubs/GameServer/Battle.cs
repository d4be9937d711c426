// J18: battle. A reborn in a prepared battle takes one REBORN item, or GameConfig's RebornCoin
// shop coins; errorMsg names the ErrorCode string of a refusal.
using System.Text.Json.Nodes;

static partial class Game
{
    static partial void Battle()
    {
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
