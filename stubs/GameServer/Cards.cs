// J3: the card bag.
static partial class Game
{
    static void Cards()
    {
    }
}
