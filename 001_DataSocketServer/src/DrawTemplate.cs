/*
 * Template with a description and two lists of icon IDs. Init yields LoadSetting, so loading runs
 * inside DataManager's coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class DrawTemplate : TemplateObject
{
    public string m_desc;
    public List<int> m_iconR4;
    public List<int> m_iconR3;
}

public sealed class DrawTemplateStorage
    : StorageObject<DrawTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(DrawTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}
