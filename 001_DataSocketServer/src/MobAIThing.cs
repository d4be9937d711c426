using UnityEngine;

/// <summary>
/// What a monster's AI mode does on entering and undoes on leaving.
/// </summary>
public abstract class MobAIThing : ScriptableObject
{
    public abstract void Enter(MonsterUI mob);

    public abstract void Leave(MonsterUI mob);
}
