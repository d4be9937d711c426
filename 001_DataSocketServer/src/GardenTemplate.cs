/*
 * Settings record of a garden task: its type, the level and members it needs, minutes, exp, item
 * count and a bound item template; its storage loads them.
 */
using System;
using System.Collections;

[Serializable]
public class GardenTemplate : TemplateObject
{
    public GardenType m_type;
    public int m_level;                 // 需要的分園等級
    public int m_member;                // 派遣人數
    public int m_useMinute;
    public int m_exp;
    public int m_itemCount;
    public BindItemTemplate m_bindtemplate;
}

public sealed class GardenTemplateStorage
    : StorageObject<GardenTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(GardenTemplate);
    }

    /// <summary>
    /// The caller runs this as a coroutine and waits on LoadSetting's result.
    /// </summary>
    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}
