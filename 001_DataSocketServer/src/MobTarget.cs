using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks the monsters an aura or talent of a monster goes to. The base picks the monster itself.
/// </summary>
public class MobTarget : ScriptableObject
{
    public virtual List<MonsterUI> TargetList(MonsterUI mob)
    {
        return new List<MonsterUI> { mob };
    }
}
