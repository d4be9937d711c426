/*
 * Calls Init on the skill executor of every hero listed in BattleData.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobResetPlayerCD : MobAction 
{
    public override void Launch(MonsterUI mob)
    {
        List<HeroParam> allHero = BattleData.Ins.AllHero;
        allHero.ForEach(ResetCD);
    }

    void ResetCD(HeroParam h)
    {
        h.asExe.Init();
    }
}
