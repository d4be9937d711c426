/*
 * A drop group is a list of Drop entries, each naming a drop type and an ID. It is stored like
 * other templates.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class DropItemGroupTemplate : TemplateObject
{
    public List<Drop> m_item;
}

public sealed class DropItemGroupTemplateStorage
    : StorageObject<DropItemGroupTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(DropItemGroupTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}
