/*
 * One-off action that spends qiCount of the player's qi through UseQi.
 */
using UnityEngine;

public class MobMinusQi : MobAction 
{
    public int qiCount;

    public override void Launch(MonsterUI mob)
    {
        BattleData.Ins.UseQi(qiCount);
    }
}
