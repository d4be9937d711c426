/*
 * Fits only when battle qi is at its maximum.
 */
using UnityEngine;

public class ConditionQiMax : SkillConditionBase
{
    public ConditionQiMax()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        return BattleData.Ins.IsFull(BStat.QI);
    }
}
