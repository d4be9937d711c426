/// <summary>
/// Picks the deck cards an effect works on.
/// </summary>
public abstract class UNOFitCondition
{
    public abstract bool IsFit(UNOCardForTap card);
}
