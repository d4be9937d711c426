using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ItemTemplate : TemplateObject
{
    public SpriteDescriber m_describe;
    public ItemType m_itemType;
    public int TagIndex;            // 背包的分頁
    public SellPrice m_price;
    // KEY: the box it opens; BOX: its key is the KEY whose value is this id; pieces: the amount
    // needed for one use; BUILD: the garden type.
    public int value;
    public int[] values;

    public SpriteDescriber Desc
    {
        get { return m_describe; }
    }

    /// <summary>
    /// Whether a_count of this item can be used from the bag.
    /// </summary>
    public bool CanUseAtBag(int a_count)
    {
        switch (m_itemType)
        {
            case ItemType.ROLE_PIECE:
            case ItemType.WEAPON_PIECE:
                return a_count >= Mathf.Max(1, value);
            case ItemType.COIN:
            case ItemType.APEVENT:
            case ItemType.BOX:
            case ItemType.KEY:
            case ItemType.FAV:
            case ItemType.GIFT:
                return a_count > 0;
            default:
                return false;
        }
    }
}

public sealed class ItemTemplateStorage
    : StorageObject<ItemTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(ItemTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}

[Serializable]
public class BindItemTemplate
    : BindTemplateObject<ItemTemplate>
{
}
