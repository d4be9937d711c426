/*
 * Settings record of a gift: a sprite description, coin entries, bound items with a count for
 * each, bound characters and bound weapons, plus the storage that loads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class GiftTemplate : TemplateObject
{
    public SpriteDescriber m_desc;
    public List<GiftCoinDef> m_coins;
    public List<BindItemTemplate> m_bind_items;
    public List<int> m_itemCount;        // m_bind_items 各自的數量
    public List<BindPlayerTemplate> m_bind_chars;
    public List<BindWeaponTemplate> m_bind_weapons;
}

public sealed class GiftTemplateStorage
    : StorageObject<GiftTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(GiftTemplate);
    }

    /// <summary>
    /// The caller runs this as a coroutine and waits on LoadSetting's result.
    /// </summary>
    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}
