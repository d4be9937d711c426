/*
 * Builds a RoundTimeAura only when the team has at least raceThreshold heroes of the race, and
 * returns null otherwise; each hero past the threshold adds plusTime seconds to baseTime.
 */
using UnityEngine;


public class AddRoundTimeByHeroRaceCreator : CountHeroRaceAuraCreator {

    public float baseTime;  //第一的基本多4秒回合時間
    public float plusTime;  //第二個起每個多1秒回合時間

    private float totalTime;

    public AddRoundTimeByHeroRaceCreator() { }

    public override HeroAura Create(HeroParam srcHero)
    {
        CountRace();

        if (raceAmount < raceThreshold)
            return null;

        CalcTotalTime();

        return new RoundTimeAura() { m_addSecond = totalTime };
    }


    void CalcTotalTime()
    {
        totalTime = baseTime;

        // Example: raceThreshold 2 and four matching heroes give diff 2, so baseTime 4 and
        // plusTime 1 yield 6 seconds.
        int diff = raceAmount - raceThreshold;

        if (diff > 0)
        {
            totalTime += plusTime * diff;
        }
    }
}
