using System;

/// <summary>
/// Skill display binding of a hero template, beside skillEffectId.
/// </summary>
[Serializable]
public class HeroSkillInfo
{
}
