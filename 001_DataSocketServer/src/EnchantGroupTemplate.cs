/*
 * Settings record holding a list of stone ids, plus its storage, whose Init coroutine yields
 * LoadSetting and whose GetTType names the record type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class EnchantGroupTemplate : TemplateObject
{
    public List<int> stone_id;
}

public sealed class EnchantGroupTemplateStorage
    : StorageObject<EnchantGroupTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(EnchantGroupTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}
