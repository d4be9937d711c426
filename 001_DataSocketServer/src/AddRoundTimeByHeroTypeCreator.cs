/*
 * Builds a RoundTimeAura only when the team has at least typeThreshold heroes of targetType, and
 * returns null otherwise; each hero past the threshold adds plusTime to baseTime.
 */
using UnityEngine;


public class AddRoundTimeByHeroTypeCreator : CountHeroTypeAuraCreator {

    public float baseTime;  //第一的基本多4秒回合時間
    public float plusTime;  //第二個起每個多1秒回合時間

    private float totalTime;

    public AddRoundTimeByHeroTypeCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        CountType();

        if (typeAmount < typeThreshold)
            return null;

        CalcTotalTime();

        return new RoundTimeAura() { m_addSecond = totalTime };
    }


    void CalcTotalTime()
    {
        totalTime = baseTime;

        // Example: typeThreshold 1 and three matching heroes give diff 2, so baseTime 4 and
        // plusTime 1 yield 6 seconds.
        int diff = typeAmount - typeThreshold;

        if (diff > 0)
        {
            totalTime += plusTime * diff;
        }
    }
}
