/*
 * Builds a GiftPointAura only when the team has at least typeThreshold heroes of targetType, and
 * returns null otherwise; each hero past the threshold adds plusPoint to basePoint.
 */
using UnityEngine;


public class AddGiftPointByHeroTypeCreator : CountHeroTypeAuraCreator {

    public int basePoint;
    public int plusPoint;

    private int totalPoint;


    public AddGiftPointByHeroTypeCreator() {}

    public override HeroAura Create(HeroParam srcHero)
    {
        CountType();

        if (typeAmount < typeThreshold)
            return null;

        CalcTotalPoint();

        return new GiftPointAura() { addPoint = totalPoint };
    }

    void CalcTotalPoint()
    {
        totalPoint = basePoint;

        // Example: typeThreshold 3 and five matching heroes give diff 2, so basePoint 2 and
        // plusPoint 1 yield 4.
        int diff = typeAmount - typeThreshold;

        if (diff > 0)
        {
            totalPoint += plusPoint * diff;
        }
    }

}
