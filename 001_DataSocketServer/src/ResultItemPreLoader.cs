/*
 * Preloads the art the result screen needs, then reports and removes itself. AddLoadList queues
 * the atlas of each normal item or enchant stone drop. Load adds the shop coin icon atlas and
 * starts a coroutine that loads effects first and atlases second, each capped at WAIT_TIME
 * seconds. The coroutine then calls onLoadComplete and destroys its own GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultItemPreLoader : MonoBehaviour
{
    private const float WAIT_TIME = 5f;

    public AtlasPreLoader atlasPreloader;

    public EffectPreLoader effPreloader;

    public NormallCallback onLoadComplete;

    private float startTime;

    void OnDestroy()
    {
        atlasPreloader = null;
        effPreloader = null;
        onLoadComplete = null;
    }

    public void AddLoadList(List<TempDropItem> dropList)
    {
        foreach (TempDropItem item in dropList)
        {
            // Other drop types add nothing, and the helpers skip drops whose template is missing.
            switch (item.itemType)
            {
                case DropItemType.NORMAL_ITEM:
                    LoadDropItem(item);
                    break;
                case DropItemType.ENCHANT_STONE:
                    LoadDropStone(item);
                    break;
            }
        }
    }

    public void Load()
    {
        atlasPreloader.AddRes(UICommon.GetIconDes(CoinDef.SHOP).m_atlas);
        StartCoroutine(CompleteOrTimeOut());
    }

    IEnumerator CompleteOrTimeOut()
    {
        effPreloader.Load();
        startTime = Time.unscaledTime;

        // Polled every 0.2 seconds against unscaled time, so a slow load gives up after about five
        // seconds and the next stage proceeds anyway.
        while (effPreloader.Loading)
        {
            if ((Time.unscaledTime - startTime) > WAIT_TIME)
                break;
            yield return new WaitForSeconds(0.2f);
        }

        atlasPreloader.Load();
        startTime = Time.unscaledTime;

        while (atlasPreloader.Loading)
        {
            if ((Time.unscaledTime - startTime) > WAIT_TIME)
                break;
            yield return new WaitForSeconds(0.2f);
        }

        // Called whether loading finished or timed out.
        if (onLoadComplete != null)
        {
            onLoadComplete();
        }
        // Destroys itself, so each preloader serves a single Load.
        GameObject.Destroy(gameObject);
    }

    private void LoadDropItem(TempDropItem drop)
    {
        ItemTemplateStorage itstorage = DataManager.instance.GetStorage<ItemTemplateStorage>();
        ItemTemplate drop_template = itstorage.GetAt(drop.templateId);
        if (drop_template == null)
        {
            return;
        }
        atlasPreloader.AddRes(drop_template.Desc.m_atlas);
    }

    private void LoadDropStone(TempDropItem drop)
    {
        EnchantTemplateStorage etstorage = DataManager.instance.GetStorage<EnchantTemplateStorage>();
        EnchantTemplate drop_template = etstorage.GetAt(drop.templateId);
        if (drop_template == null)
        {
            return;
        }
        atlasPreloader.AddRes(drop_template.m_describe.m_atlas);
    }
}
