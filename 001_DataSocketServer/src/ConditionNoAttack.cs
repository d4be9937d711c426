/*
 * Fits when the owner has not attacked (DoAttack false).
 */
using UnityEngine;

public class ConditionNoAttack : SkillConditionBase
{
    public ConditionNoAttack()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        return !owner.DoAttack;
    }
}
