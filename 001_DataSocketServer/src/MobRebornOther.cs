/*
 * One-off action that asks the MonsterTeam singleton to run Reborn.
 */
using UnityEngine;

public class MobRebornOther : MobAction 
{
    public override void Launch(MonsterUI mob)
    {
        MonsterTeam.Ins.Reborn();
    }
}
