using UnityEngine;

/// <summary>
/// One reward of a result: a closed gift showing nothing until OpenGift shows what the drop is.
/// </summary>
public class ResultDropBase : MonoBehaviour
{
    public GameObject gift;
    public BindAtlasLoader icon;

    void OnDestroy()
    {
        gift = null;
        icon = null;
    }

    /// <summary>
    /// Items and stones show their own icon; cash shows the shop coin.
    /// </summary>
    public void Apply(TempDropItem a_drop)
    {
        switch (a_drop.itemType)
        {
            case DropItemType.NORMAL_ITEM:
                icon.LoadedBindAtlas(DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(a_drop.templateId).Desc);
                break;
            case DropItemType.ENCHANT_STONE:
                icon.LoadedBindAtlas(DataManager.instance.GetStorage<EnchantTemplateStorage>().GetAt(a_drop.templateId).m_describe);
                break;
            default:
                icon.LoadedBindAtlas(UICommon.GetIconDes(CoinDef.SHOP));
                break;
        }
        icon.gameObject.SetActive(false);
        gift.SetActive(true);
    }

    public void OpenGift()
    {
        gift.SetActive(false);
        icon.gameObject.SetActive(true);
    }
}
