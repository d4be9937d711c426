using UnityEngine;

public abstract class SkillConditionBase : ScriptableObject
{
    public abstract bool IsFit(HeroParam owner);

    /// <summary>
    /// 適用於 堆積 engine
    /// </summary>
    public virtual void OpenPlugin(HeroParam owner) { }
}
