using UnityEngine;

/// <summary>
/// Changes a skill attack's damage against one monster before it is worked out; the base keeps it.
/// </summary>
public class BeforeAtkAttr : ScriptableObject
{
    public virtual int ChangeDamage(int dmg, MonsterUI mob)
    {
        return dmg;
    }
}
