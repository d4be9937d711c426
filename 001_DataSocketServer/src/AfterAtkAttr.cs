using UnityEngine;

/// <summary>
/// Does something with the damage a skill attack dealt; the base does nothing.
/// </summary>
public class AfterAtkAttr : ScriptableObject
{
    public virtual void DoSomethingBaseOnDamage(int dmg)
    {
    }
}
