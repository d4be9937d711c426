// The tutorial. The steps' masks are kept as the client syncs them (Login.cs answers the query
// and the sync). The starting card chosen in the tutorial (an index into GameConfig's InitCardIds and
// InitCardAttributes) is given once, with the new card; a second choice or an index out of the list
// fails. The scripted first battle's helper is a stranger (Stages.cs answers LoadStranger).
static partial class Game
{

    static partial void Newbie()
    {
        On("NewbieCardRequest", c =>
        {
            int select = c.I("select");
            List<int> ids = ConfigList("InitCardIds", 1), attrs = ConfigList("InitCardAttributes", 0);
            if (c.P.NewbieCardTaken || select < 0 || select >= ids.Count) return new { success = false };
            c.P.NewbieCardTaken = true;
            Card card = AddCard(c.P, ids[select], select < attrs.Count ? attrs[select] : 0);
            return Multi(Ok("NewbieCardResponse", new { success = true }), CardReply(c.P, card.id));
        });
    }
}

partial class Player
{
    public bool NewbieCardTaken;
}
