/*
 * Attaches a HERO_TIMER plug with m_threshold to the owner and fits while the owner's plugTimer is
 * running; before a timer exists it does not fit.
 */
using System;
using UnityEngine;

[Serializable]
public class ConditionPassTime : SkillConditionBase
{
    public float m_threshold;

    public ConditionPassTime()
    {
    }

    public override void OpenPlugin(HeroParam owner)
    {
        owner.plugBuilder.AttachPlug(BattlePlugType.HERO_TIMER, m_threshold);
    }

    public override bool IsFit(HeroParam owner)
    {
        if (owner.plugTimer == null)
        {
            return false;
        }

        return owner.plugTimer.Running;
    }
}
