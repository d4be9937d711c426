// J5: the item bag.
static partial class Game
{
    static void Items()
    {
    }
}
