using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks the monsters an aura or talent of a monster goes to.
/// </summary>
public abstract class MobTarget : ScriptableObject
{
    public abstract List<MonsterUI> TargetList(MonsterUI mob);
}
