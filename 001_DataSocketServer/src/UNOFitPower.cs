using System.Collections.Generic;

/// <summary>
/// Cards whose power is one of the listed powers.
/// </summary>
public class UNOFitPower : UNOFitCondition
{
    List<UNOPower> powers = new List<UNOPower>();

    public void AddCompareList(List<UNOPower> list)
    {
        powers.AddRange(list);
    }

    public override bool IsFit(UNOCardForTap card)
    {
        return powers.Contains(card.UData.Power);
    }
}
