using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Team aura creators picked by index, as InstantEffectList picks effects.
/// </summary>
[Serializable]
public class TeamAuraCreatorList
{
    public List<TeamAuraCreator> creators;

    /// <summary>
    /// A value past the end clamps to the last creator; a negative value makes no aura.
    /// </summary>
    public HeroAura Create(HeroParam owner, int idx)
    {
        if (creators == null || creators.Count == 0 || idx < 0)
        {
            return null;
        }
        return creators[Mathf.Min(idx, creators.Count - 1)].Create(owner);
    }
}
