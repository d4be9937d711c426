/*
 * Fits when a critical-hitting hero is recorded and its type equals targetType; with none recorded
 * it does not fit.
 */
using UnityEngine;

public class ConditionMakeCriType : SkillConditionBase
{
    public CharType targetType;

    public ConditionMakeCriType()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        if (ConditionHelper.MakeCriHero == null)
        {
            return false;
        }
        return
            ConditionHelper.MakeCriHero.CType == targetType;
    }
}
