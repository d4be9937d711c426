/*
 * Mail screen that lists gift packets in tabbed reusable views. OnQueryGift splits GiftManager's
 * gifts into tabs, with custom gifts in tab 0 and the others by their first type value, and hooks
 * each view's take event to OnTake. OnTake and OnTakeAll first estimate the cards, new item kinds
 * and weapons the gifts would add and stop with a warning if any bag would overflow; every take
 * then posts a GiftTakeRequest. m_curTakeId and m_curTakeCustom record which gift was taken until
 * HandleTakeResponse shows the matching reward message.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MailManager : ReuseListBoard<MailView, GiftPacket> 
{
    #region Widget
    public GameObject GetRewardWindow;
    public GameObject MainMapTip;
    public SetLabelString GetRewardLabel;
    public GameObject NoMail;
    public List<GameObject> GetBtnObjs;
	#endregion

    #region Properity
    /// <summary>
    /// Gift id of a single take. It is -1 after take-all or coin takes, and any value not above
    /// zero makes ShowGetReward show the take-all message.
    /// </summary>
    int m_curTakeId = -1;
    bool m_curTakeCustom = false;
    /// <summary>
    /// Item template ids already counted as new during the current take, so a template counts once
    /// across packets; cleared at the start of each take.
    /// </summary>
    List<int> m_newItemListForTake = new List<int>();

    #endregion

    #region Event
    public UIWarningMsg m_cardFullMsg;
    public UIWarningMsg m_itemFullMsg;
    public UIWarningMsg m_weaponFullMsg;
    public UIWarningMsg m_getMsg;
    public UIWarningMsg m_getCustomMsg;
    public UIWarningMsg m_getAllMsg;
    #endregion

    #region LifeCycle
    private void Start()
    {
        WebResponseDispatcher.Register("GiftTakeResponse",  HandleTakeResponse);
        EventDelegate.Add(GiftManager.Ins.onQueryGift, OnQueryGift);
        
        Init();
        OnQueryGift();
        // 啟動時預設第一個頁籤
        Views[0].SetActive(true);
        Tab("0");
    }

    public override void OnDestroy()
    {
        WebResponseDispatcher.UnRegister("GiftTakeResponse", HandleTakeResponse);
        EventDelegate.Remove(GiftManager.Ins.onQueryGift, OnQueryGift);

        // Removes OnTake from every view, matching the assignment in OnQueryGift.
        for (int i = 0; i < TagCount; ++i)
        {
            ReuseViews[i].mTakeEvent -= OnTake;
        }

        base.OnDestroy();
    }

    public override void CustomTab(int a_index)
    {
        NoMail.SetActive(ReuseViews[a_index].Count == 0);
    }

    public void OnEnter()
    {
        OnQueryGift();
    }
    #endregion

    #region ReceiveGift

    void OnQueryGift()
    {
        // Nothing is shown until GiftManager has synced; the onQueryGift subscription calls back
        // here later.
        if (!GiftManager.Ins.IsSync)
        {
            return;
        }
        
        List<GiftPacket> list = GiftManager.Ins.GetGifts();

        for (int i = 0; i < TagCount; ++i)
        {
            List<GiftPacket> giftList = new List<GiftPacket>();
            // Custom gifts go only to tab 0, and a normal gift goes to the tab equal to its
            // type[0], so a type outside 0..TagCount-1 appears in no tab. Each list is reversed
            // before it is applied.
            giftList = list.FindAll(content => content.bCustom ? i == 0 : content.type[0] == i);
            giftList.Reverse();
            ReuseViews[i].Apply(giftList);
            ReuseViews[i].OnEnable();
            Tips[i].SetActive(ReuseViews[i].Count > 0);
            // Set only while null, so repeated queries keep a single handler.
            if (ReuseViews[i].mTakeEvent == null)
            {
                ReuseViews[i].mTakeEvent = OnTake;
            }
        }

		// m_curTagIndex is the tab on screen; the take buttons and the map tip appear only when at
		// least one gift exists.
		NoMail.SetActive(ReuseViews[m_curTagIndex].Count == 0);
        
		MainMapTip.SetActive(list.Count > 0);

		GetBtnObjs.ForEach(content => content.SetActive(list.Count > 0));
		
    }

    public void OnTake(bool a_bCustom, int a_id)
    {
        m_newItemListForTake.Clear();
        // Looks the gift up by both id and custom flag, because custom and normal gifts are
        // matched separately.
        GiftPacket gift = GiftManager.Ins.GetGifts().Find(content => content.id == a_id && content.bCustom == a_bCustom);

        Vector4 count = GetCountFromPacket(gift);

        // Capacity checks run in the order card, item, weapon; the item check uses y, the count of
        // item templates not owned yet, not the total z.
        if (CardManager.Ins.IsOverCardSize((int)count.x))
        {
            WarningSystem.Instance.ShowWarningMessage(m_cardFullMsg);
            return;
        }

        if (ItemManager.Ins.IsOverBagSize((int)count.y))
        {
            WarningSystem.Instance.ShowWarningMessage(m_itemFullMsg);
            return;
        }

        if (WeaponManager.Ins.IsOverWeaponSize((int)count.w))
        {
            WarningSystem.Instance.ShowWarningMessage(m_weaponFullMsg);
            return;
        }

		GiftTakeRequest request = new GiftTakeRequest();
		request.take = new List<int>();
		request.ctake = new List<int>();

        if (a_bCustom)
        {
            request.ctake.Add(a_id);
        }
        else
        {
            request.take.Add(a_id);
        }
        m_curTakeId = a_id;
        m_curTakeCustom = a_bCustom;
        
        UnityWebRequest.Instance.Post(request, true);
    }

    public void OnTakeAll()
    {
        m_newItemListForTake.Clear();

        // Counts every gift together, so the bag checks use the sum; the request sends both lists
        // empty.
        Vector4 count = Vector4.zero;
        GiftManager.Ins.GetGifts().ForEach(content =>
                                      {
                                          count += GetCountFromPacket(content);
                                      });
        if (CardManager.Ins.IsOverCardSize((int)count.x))
        {
            WarningSystem.Instance.ShowWarningMessage(m_cardFullMsg);
            return;
        }

        if (ItemManager.Ins.IsOverBagSize((int)count.y))
        {
            WarningSystem.Instance.ShowWarningMessage(m_itemFullMsg);
            return;
        }

        if (WeaponManager.Ins.IsOverWeaponSize((int)count.w))
        {
            WarningSystem.Instance.ShowWarningMessage(m_weaponFullMsg);
            return;
        }

		GiftTakeRequest request = new GiftTakeRequest();
		request.take = new List<int>();
		request.ctake = new List<int>();
        m_curTakeId = -1;
        m_curTakeCustom = false;
        UnityWebRequest.Instance.Post(request, true);
    }

    public void OnTakeCoin()
    {
        m_newItemListForTake.Clear();
        // Selects packets whose estimate is all zero, meaning they bring no card, item kind, item
        // or weapon, so this path skips the capacity checks.
        List<GiftPacket> packets = GiftManager.Ins.GetGifts().FindAll(content => GetCountFromPacket(content) == Vector4.zero);
        
        if (packets.Count == 0)
        {
            return;
        }

		GiftTakeRequest request = new GiftTakeRequest();
		request.take = new List<int>();
		request.ctake = new List<int>();
        foreach (GiftPacket packet in packets)
        {
            if (packet.bCustom)
            {
                request.ctake.Add(packet.id);
            }
            else
            {
                request.take.Add(packet.id);
            }
        }
        m_curTakeId = -1;
        m_curTakeCustom = false;
        UnityWebRequest.Instance.Post(request, true);
    }

    /// <summary>
    /// The estimate is (cards, new item kinds, items, weapons). Example for a custom packet with
    /// CARD count 2, one unowned ITEM and WEAPON count 1: (2, 1, 1, 1). Newly counted templates are
    /// added to m_newItemListForTake as a side effect.
    /// </summary>
    Vector4 GetCountFromPacket(GiftPacket a_packet)
    {
        if (a_packet.bCustom)
        {
            Vector4 count = Vector4.zero;
            
            for (int i = 0; i < a_packet.type.Count; ++i)
            {
                switch ((CustomGiftType)a_packet.type[i])
                {
                    case CustomGiftType.CARD:
                        count.x += a_packet.count[i];
                        break;
                    case CustomGiftType.ITEM:
                        // An item counts as new only if the player holds none of it and it was not
                        // counted earlier in this take; z counts each ITEM entry once, whatever
                        // its count.
                        if (!ItemManager.Ins.GetItems().Exists(content => content.template == a_packet.index[i] && content.count > 0) && !m_newItemListForTake.Contains(a_packet.index[i]))
                        {
                            count.y++;
                            m_newItemListForTake.Add(a_packet.index[i]);
                        }
                        count.z ++;
                        break;

                    case CustomGiftType.GIFT:
                        GiftTemplate template = DataManager.instance.GetStorage<GiftTemplateStorage>().GetAt(a_packet.index[i]);
                        // A bundled gift is scaled by the packet count: a template with 2
                        // characters and 1 new item, with count 3, adds (6, 3, 3, 0).
                        count += GetCountFromGift(template)*a_packet.count[i];
                        break;
                        
                    case CustomGiftType.WEAPON:
                        count.w += a_packet.count[i];
                        break;
                    default:
                        break;
                }
            }
            return count;

        }
        else
        {
            // Normal packets take their content entirely from the template at index[0].
            GiftTemplate template = DataManager.instance.GetStorage<GiftTemplateStorage>().GetAt(a_packet.index[0]);
            return GetCountFromGift(template);
        }
    }

    Vector4 GetCountFromGift(GiftTemplate a_template)
    {
        // The counts are the lengths of the binding lists.
        int cardCount = a_template.m_bind_chars.Count;
        int itemNewCount = 0;
        int itemCount = a_template.m_bind_items.Count;
        int weaponCount = a_template.m_bind_weapons.Count;
        
        for (int i = 0; i < a_template.m_bind_items.Count; ++i)
        {
            if (!ItemManager.Ins.GetItems().Exists(content => content.template == a_template.m_bind_items[i].ID && content.count > 0) && !m_newItemListForTake.Contains(a_template.m_bind_items[i].ID))
            {
                itemNewCount++;
                m_newItemListForTake.Add(a_template.m_bind_items[i].ID);
            }
        }
        return new Vector4(cardCount, itemNewCount, itemCount, weaponCount);
    }
    #endregion

    #region ShowRecieve
    public void HandleTakeResponse(string jsonString)
    {
        GiftTakeResponse res = JsonConverter.ToObject<GiftTakeResponse>(jsonString);

        if (res.success)
        {
			ShowGetReward();
        }
    }

	public void ShowGetReward()
	{
        if (m_curTakeId > 0)
        {
            // Relies on the taken gift still being in GiftManager's list when the response
            // arrives.
            GiftPacket gift = GiftManager.Ins.GetGifts().Find(content => content.id == m_curTakeId && content.bCustom == m_curTakeCustom);
            if (m_curTakeCustom)
            {
                // Custom gifts show their own content text and use the packet's icon as the gift
                // template id for the picture; normal gifts use the template at index[0].
                WarningSystem.Instance.ShowWarningMessage(m_getCustomMsg.title.Name, string.Format(m_getCustomMsg.content.Name, gift.content));
                GiftTemplate template = DataManager.instance.GetStorage<GiftTemplateStorage>().GetAt(gift.icon);
                WarningSystem.Instance.ShowWarningPicture(template.m_desc);
            }
            else
            {
                GiftTemplate template = DataManager.instance.GetStorage<GiftTemplateStorage>().GetAt(gift.index[0]);
                WarningSystem.Instance.ShowWarningMessage(m_getMsg.title.Name, string.Format(m_getMsg.content.Name, template.m_desc.Comment));
                WarningSystem.Instance.ShowWarningPicture(template.m_desc);
            }
        }
        else
        {
            WarningSystem.Instance.ShowWarningMessage(m_getAllMsg);
        }
	}

	public void HideGetReward()
	{
		GetRewardWindow.SetActive(false);
	}

    #endregion
}
