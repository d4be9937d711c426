using System.Collections.Generic;

/// <summary>
/// Cards whose colour is one of the listed colours.
/// </summary>
public class UNOFitColor : UNOFitCondition
{
    List<UNOColor> colors = new List<UNOColor>();

    public void AddCompareList(List<UNOColor> list)
    {
        colors.AddRange(list);
    }

    public override bool IsFit(UNOCardForTap card)
    {
        return colors.Contains(card.UData.UColor);
    }
}
