/*
 * With m_sameFaith set, fits when the damage faith of the last hit equals the owner's faith,
 * ignoring m_targetFaith; otherwise that damage faith must equal m_targetFaith.
 */
using UnityEngine;

public class ConditionLastHurtFaith : SkillConditionBase
{
    public bool m_sameFaith;
    public HeroFaith m_targetFaith;

    public ConditionLastHurtFaith()
    {
    }

    public override bool IsFit(HeroParam owner)
    {
        AtkToPlayer hurt = ConditionHelper.LastHurt;
        if (m_sameFaith)
        {
            return owner.Faith == hurt.DmgFaith;
        }
        else
        {
            return m_targetFaith == hurt.DmgFaith;
        }
    }
}
