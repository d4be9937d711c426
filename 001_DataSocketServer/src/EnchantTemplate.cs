/*
 * Defines a serializable enchant template holding a descriptor and its slot, enchant and value
 * kinds, together with a storage class that loads its settings in a coroutine.
 */
using System;
using System.Collections;

public delegate void EnchantTemplateCallback( EnchantTemplate template, int randValue );

[Serializable]
public class EnchantTemplate : TemplateObject
{
    public SpriteDescriber m_describe;
    public SlotType m_SlotType;
    public EnchantType m_type;
    public ValueType m_valueType;

    public string GetTypeName
    {
        get { return m_describe.Name; }
    }
}

public sealed class EnchantTemplateStorage
    : StorageObject<EnchantTemplate>, StorageObject
{
    /// <summary>
    /// Reports EnchantTemplate as the element type that this storage holds.
    /// </summary>
    public Type GetTType()
    {
        return typeof(EnchantTemplate);
    }

    /// <summary>
    /// Yields LoadSetting's result to the caller as its single item.
    /// </summary>
    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}
