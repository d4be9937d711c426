/*
 * Fits when the last hit would use up all HP plus shield; with HP 50 and shield 20, a hit of 70
 * fits.
 */
using UnityEngine;

public class ConditionGetFatalHurt : SkillConditionBase
{
    public ConditionGetFatalHurt()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        int nowHP = BattleData.Ins.Cur(BStat.HP) + BattleData.Ins.Cur(BStat.SHIELD);

        return ConditionHelper.LastHurtDmg >= nowHP;
    }
}
