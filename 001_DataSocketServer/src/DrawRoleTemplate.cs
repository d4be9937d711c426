/*
 * Template storing one passive index per ID. Its storage is created by DataManager's scan and
 * loads in Init.
 */
using System;
using System.Collections;

[Serializable]
public class DrawRoleTemplate : TemplateObject
{
    public int m_passiveIndex;
}

public sealed class DrawRoleTemplateStorage
    : StorageObject<DrawRoleTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(DrawRoleTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}
