/*
 * Template pairing a combine rule type with a result type and a value. DataManager loads it
 * through its assembly-found storage.
 */
using System;
using System.Collections;

[Serializable]
public class CombineRuleTemplate : TemplateObject
{
    public CombineRuleType m_type;
    public CombineRuleResult m_resultType;
    public int m_resultValue;
}

public sealed class CombineRuleTemplateStorage
    : StorageObject<CombineRuleTemplate>, StorageObject
{
    /// <summary>
    /// BindTemplateObject and GetStorageOf find this storage through this type.
    /// </summary>
    public Type GetTType()
    {
        return typeof(CombineRuleTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}
