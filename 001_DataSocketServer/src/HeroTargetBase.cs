using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which heroes a skill's effect goes to. The base picks the caster itself.
/// </summary>
public class HeroTargetBase : ScriptableObject
{
    public virtual List<HeroParam> TargetList(HeroParam owner)
    {
        return new List<HeroParam> { owner };
    }
}
