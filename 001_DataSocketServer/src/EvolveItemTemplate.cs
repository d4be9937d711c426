/*
 * Settings record of item ids, item numbers and a money amount, plus its storage; Init is a
 * coroutine that yields LoadSetting.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class EvolveItemTemplate : TemplateObject
{
    public List<int> item_list;
    public List<int> item_number;
    public int m_money;
}

public sealed class EvolveItemTemplateStorage
    : StorageObject<EvolveItemTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(EvolveItemTemplate);
    }

    /// <summary>
    /// The caller runs this as a coroutine and waits on LoadSetting's result.
    /// </summary>
    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}
