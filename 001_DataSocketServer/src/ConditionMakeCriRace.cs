/*
 * Fits when a critical-hitting hero is recorded and its race equals targetRace; with none recorded
 * it does not fit.
 */
using UnityEngine;

public class ConditionMakeCriRace : SkillConditionBase
{
    public CharRace targetRace;

    public ConditionMakeCriRace()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        if (ConditionHelper.MakeCriHero == null)
        {
            return false;
        }

        return
            ConditionHelper.MakeCriHero.CRace == targetRace;
    }
}
