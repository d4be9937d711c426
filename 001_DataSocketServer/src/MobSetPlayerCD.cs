/*
 * Sets CDRound on the skill executor of every hero listed in BattleData to the configured cdRound.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobSetPlayerCD : MobAction 
{
    public int cdRound;

    public override void Launch(MonsterUI mob)
    {
        List<HeroParam> allHero = BattleData.Ins.AllHero;
        allHero.ForEach(SetCD);
    }

    void SetCD(HeroParam h)
    {
        h.asExe.CDRound = cdRound;
    }
}
