/// <summary>
/// The player's rank and exp at one moment, for the level-up count.
/// </summary>
public class TempUserInfo
{
    public int rank;
    public int exp;
}
