/*
 * Rolls a float from 1 to 100 and fits when the roll is at most m_percent, so a value of 100
 * always fits.
 */
using System;
using UnityEngine;

public class ConditionPercent : SkillConditionBase
{
    public float m_percent;

    public ConditionPercent()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        float rand = UnityEngine.Random.Range(1f, 100f);
        return (rand <= m_percent);
    }
}
