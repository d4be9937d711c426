/// <summary>
/// Count tap UNO card (If card pot get wrong,  count=0)
/// </summary>
public class TeamAuraByTapInRowExCreator : TeamAuraCreator
{

    public int validCount;

    public TeamAuraCreatorList creatorList;


    public TeamAuraByTapInRowExCreator() { }

    /// <summary>
    /// Passes the row count minus validCount; which effect gets made is chosen by the list.
    /// </summary>
    public override HeroAura Create(HeroParam srcHero)
    {
        return creatorList.Create(srcHero, ConditionHelper.TapInRowExCount - validCount);
    }

}
