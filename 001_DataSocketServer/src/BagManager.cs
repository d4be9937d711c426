/*
 * Runs the inventory screen: it flattens the player's items, random items and enchant stones into
 * one indexed list, splits it across tabs, and handles using, selling and expanding through server
 * requests whose replies come back through registered response handlers. Each list entry's id is
 * its position in m_list, and that position is how views, the sell selection and use handlers find
 * an entry. m_curUseItem carries the chosen template from the use dialogs, through the request,
 * into the response handler and the offer to use the item again. Visibility of m_curSellNumber
 * serves as the sell-mode flag that several methods read and toggle. ApplyCombineItems reuses the
 * same board for a picker whose selection goes to an outside callback instead of being used here.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BagManager : ReuseListBoard<BagView, BagStruct>
{
    /// <summary>
    /// Flattened bag contents, rebuilt from scratch by OnQueryItem or ApplyCombineItems; each
    /// entry's id equals its index here.
    /// </summary>
    List<BagStruct> m_list;
    /// <summary>
    /// Indices into m_list chosen for sale; duplicates are kept out by OnSellToggle, and the list
    /// is emptied whenever m_list is rebuilt, because old indices would point at different entries.
    /// </summary>
    List<int> m_curSellList;

    public GameObject m_mapTip;
    public GameObject m_sellRoot;
    public UIButton m_sellBtn;
    public SpriteNumberEx m_curSellNumber;
    public SpriteNumberEx m_curPriceNumber;
    public SpriteNumberEx m_maxSellNumber;
    public SpriteNumberEx m_cardSize;
    public SpriteNumberEx m_totalSize;
    public SpriteNumberEx m_gameCoinNumber;
    public GameObject m_tab;
    public GameObject m_bag;
    public GameObject m_noItem;
    public UIButton m_btnclosetomain;
    public UIButton m_btnSellBack;
    public UIButton m_bindFavBtn;
    public WeaponDetailManager m_weaponInfo;
    public WeaponAnimatorTrigger m_weaponTrigger;
    public MainUIAnimTrigger m_mainUITrigger;
    public CardInfoManager m_cardInfo;
    public BagCountChoiceWindows m_useWindows;
    public EventDelegate m_selfAniCallback;

    /// <summary>
    /// Template id of the item being used; OnUseInner sets it, and OnUseSure, CanUseAgain and
    /// HandleItemUseResponse read it later, so it must stay unchanged while a request is pending.
    /// </summary>
    int m_curUseItem;

    [HideInInspector]
    public BagView.UseEvent m_outerUseEvent = null;

    public UIWarningMsg m_useItemCheckMsg = null;
    public UIWarningMsg m_useBoxCheckMsg = null;
    public UIWarningMsg m_useBoxNotEnoughMsg = null;
    public UIWarningMsg m_useBoxNotExistMsg = null;
    public UIWarningMsg m_expandItemCheckMsg = null;
    public UIWarningMsg m_expandItemNotEnoughMsg = null;
    public UIWarningMsg m_userItemRewardMsg = null;
    public UIWarningMsg m_userItemRewardMsg2 = null;
    public UIWarningMsg m_userBoxRewardMsg = null;
    public UIWarningMsg m_useCharPieceMsg = null;
    public UIWarningMsg m_useWeaponPieceMsg = null;
    public UIWarningMsg m_bagSellSuccessMsg = null;
    public UIWarningMsg m_bagExpandSuccessMsg = null;
    public UIWarningMsg m_expandItemLimitMsg = null;

    public DesName m_piecePost;
    public DesName m_soulPost;
    public DesName m_boxAgain;
    public GameObject m_bagSize;
    // Use this for initialization
    void Start()
    {
        m_list = new List<BagStruct>();
        m_curSellList = new List<int>();
        // Handlers are registered before the first refresh so later item syncs and profile changes
        // redraw the bag; OnDestroy removes the same set.
        EventDelegate.Add(ItemManager.Ins.onQueryItem, OnQueryItem);
        EventDelegate.Add(UserProfileManager.Ins.onSyncParam, UpdateBagSize);

        WebResponseDispatcher.Register("ExpandBagSizeResponse", HandleBagSizeResponse);
        WebResponseDispatcher.Register("SellItemResponse", HandleSellItemResponse);
        WebResponseDispatcher.Register("ItemUseResponse", HandleItemUseResponse);

        // Init must run before OnQueryItem, which indexes ReuseViews and Tips for every tab.
        Init();
        OnQueryItem();
        UpdateBagSize();
        Views[0].SetActive(true);
        Tab("0");
    }

    public override void OnDestroy()
    {
        EventDelegate.Remove(ItemManager.Ins.onQueryItem, OnQueryItem);
        EventDelegate.Remove(UserProfileManager.Ins.onSyncParam, UpdateBagSize);

        WebResponseDispatcher.UnRegister("ExpandBagSizeResponse", HandleBagSizeResponse);
        WebResponseDispatcher.UnRegister("SellItemResponse", HandleSellItemResponse);
        WebResponseDispatcher.UnRegister("ItemUseResponse", HandleItemUseResponse);

        // Unsubscribing the view events stops destroyed-board callbacks from running if the views
        // outlive this component.
        for (int i = 0; i < TagCount; ++i)
        {
            ReuseViews[i].mUseEvent -= OnUse;
            ReuseViews[i].mHoldEvent -= OnHold;
            ReuseViews[i].mSellEvent -= OnSellToggle;
            ReuseViews[i].mResetSellEvent -= OnResetSell;
        }

        m_list.Clear();
        m_list = null;
        m_mapTip = null;
        m_curSellList.Clear();
        m_curSellList = null;
        m_sellBtn = null;
        m_curSellNumber = null;
        m_curPriceNumber = null;
        m_maxSellNumber = null;
        m_cardSize = null;
        m_totalSize = null;
        m_tab = null;
        m_bag = null;
        m_noItem = null;
        m_btnclosetomain = null;
        m_bindFavBtn = null;
        m_gameCoinNumber = null;
        m_expandItemLimitMsg = null;
        m_useWindows = null;
        m_cardInfo = null;
        m_sellRoot = null;
        base.OnDestroy();
    }

    /// <summary>
    /// Switching tabs clears toggles on every other tab and leaves sell mode, so a sale selection
    /// never spans tabs.
    /// </summary>
    public override void CustomTab(int a_index)
    {
        for (int i = 0; i < TagCount; ++i)
        {
            if (i != a_index)
                ReuseViews[i].ClearToggle();
        }
        m_noItem.SetActive(ReuseViews[a_index].Count == 0);

        OnResetSell();
    }

    /// <summary>
    /// Called on each entry to the screen: it drops any sell selection, restores the header buttons
    /// that ApplyCombineItems hid, and rebuilds the list before the empty-bag notice is set for the
    /// current tab.
    /// </summary>
    public void OnEnter()
    {
        OnResetSell();
        for (int i = 0; i < TagCount; ++i)
        {
            ReuseViews[i].ClearState();
        }
        showtopbtn();

        OnQueryItem();
        m_noItem.SetActive(ReuseViews[m_curTagIndex].Count == 0);
    }

    void OnQueryItem()
    {
        // Until the item manager has synced there is no data, so the previous list stays on
        // screen.
        if (!ItemManager.Ins.IsSync)
            return;

        List<ItemPacket> itemList = ItemManager.Ins.GetItems();
        List<RandomItemPacket> randomItemList = ItemManager.Ins.GetRandomItems();
        List<EnchantStone> stoneList = EnchantStoneManager.Ins.GetEnchantStoneList(SlotType.ALL, false);
        ItemTemplateStorage its = DataManager.instance.GetStorage<ItemTemplateStorage>();

        m_list.Clear();
        // Old sell indices would point at different entries after the rebuild, so the selection
        // and its price total reset with the list.
        m_curSellList.Clear();
        m_curPriceNumber.Number = 0;

        int index = 0;
        int itemSize = 0;
        m_mapTip.SetActive(false);
        
        // Normal items add one entry per template whatever their count, while random items and
        // stones below add one entry per unit. Example: two normal templates, a random item with
        // count 3 and a stone with count 1 give ids 0-1, 2-4 and 5, so the total shown is 6.
        foreach( ItemPacket item in itemList )
        {
            if (item.count > 0)
            {
                m_list.Add(new BagStruct { m_type = BagType.NormalItem, id = index, sub_id = item.template, m_applyfrom = ApplyFrom.Normal });
                index++;
            }
        }

        itemSize += index;
        
        foreach (RandomItemPacket item in randomItemList)
        {
            if (item.count > 0)
            {
                for( int iter = 0;iter < item.count;++iter)
                {
                    m_list.Add(new BagStruct { m_type = BagType.RandomItem, id = index, sub_id = item.id, m_applyfrom = ApplyFrom.Normal });
                    index++;
                }               
            }
        }
        
        foreach(EnchantStone stone in stoneList)
        {
            if(stone.m_count > 0)
            {
                for (int iter = 0; iter < stone.m_count; ++iter)
                {
                    m_list.Add(new BagStruct { m_type = BagType.StoneItem, id = index, sub_id = stone.m_id, m_applyfrom = ApplyFrom.Normal });
                    index++;
                }
            }
        }

        m_totalSize.Number = index;
        // Red marks a bag holding more entries than its capacity, which UpdateBagSize writes into
        // m_cardSize.
        m_totalSize.Color = (m_totalSize.Number > m_cardSize.Number) ? Color.red : Color.white;

        for (int i = 0; i < TagCount; ++i)
        {
            bool canCombine = false;
            // Each tab gets the subset of entries it shows: normal items go to the tab their
            // template's TagIndex names, and random items and stones appear only on tab 0.
            ReuseViews[i].Apply(m_list.FindAll((BagStruct content) =>
            {
                if (content.m_type == BagType.NormalItem)
                {
                    ItemTemplate it = its.GetAt(content.sub_id);
                    // While filtering, a tab is flagged when it holds a weapon or role piece that
                    // CanUseAtBag accepts for the owned amount, which drives that tab's tip
                    // marker.
                    if(it.TagIndex == i)
                    {
                        if( it.m_itemType == ItemType.WEAPON_PIECE || it.m_itemType == ItemType.ROLE_PIECE )
                        {
                            if(it.CanUseAtBag(ItemManager.Ins.GetItemAmount(content.sub_id)))
                            {
                                canCombine = true;
                            }
                        }
                    }

                    return (it.TagIndex == i);
                }
                else
                {
                    return (i == 0);
                }

            }));

            ReuseViews[i].OnEnable();

            Tips[i].SetActive(canCombine);
            // m_mapTip was switched off before the loop, so it ends up on if any tab has a
            // combinable piece.
            m_mapTip.SetActive(m_mapTip.activeSelf || canCombine);

            // Handlers are added only when the event is empty, so repeated refreshes don't stack
            // duplicate subscriptions.
            if (ReuseViews[i].mUseEvent == null)
                ReuseViews[i].mUseEvent += OnUse;
            if (ReuseViews[i].mHoldEvent == null)
                ReuseViews[i].mHoldEvent += OnHold;
            if (ReuseViews[i].mSellEvent == null)
                ReuseViews[i].mSellEvent += OnSellToggle;
            if (ReuseViews[i].mResetSellEvent == null)
                ReuseViews[i].mResetSellEvent += OnResetSell;
            ReuseViews[i].ClearToggle();
            // A refresh in sell mode keeps the views in sell state, read from whether the sell
            // counter is visible.
            ReuseViews[i].SetSellState(m_curSellNumber.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// a_id is the entry's index in m_list; its ApplyFrom decides whether this bag uses the item or
    /// hands it to an outside caller.
    /// </summary>
    public void OnUse(int a_id)
    {
        if (m_list[a_id].m_applyfrom == ApplyFrom.Normal)
            OnUseInner(a_id);
        else
            OnUseOuter(a_id);
    }

    void OnUseOuter(int a_id)
    {
        // Combine-picker entries reach here; the first slot from ApplyCombineItems has sub_id -1,
        // so the callback can receive -1.
        if (m_outerUseEvent != null)
        {
            m_outerUseEvent(m_list[a_id].sub_id);
        }

        m_outerUseEvent = null;
    }
    void OnUseInner(int a_id)
    {
        m_curUseItem = m_list[a_id].sub_id;

        ItemTemplate it = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(m_curUseItem);

        switch (it.m_itemType)
        {
            // A box needs its key: the key is the KEY template whose value equals the box's ID,
            // and the confirm dialog appears only if a stack of that key with count above zero is
            // held.
            case ItemType.BOX:
                ItemTemplate it2 = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAll().Find((ItemTemplate content) =>
                {
                    return ((content.m_itemType == ItemType.KEY) && content.value == it.ID);
                });

                if (ItemManager.Ins.GetItems().Exists((ItemPacket content) =>
                {
                    return (content.template == it2.ID && content.count > 0);
                }))
                {
                    WarningSystem.Instance.ShowWarningMessageYesNo(m_useBoxCheckMsg.title.Name,
                        string.Format(m_useBoxCheckMsg.content.Name, it.Desc.Name),
                        string.Format(m_useBoxCheckMsg.sub_content.Name, it2.Desc.Name),
                        OnUseSure, null);
                }
                else
                {
                    WarningSystem.Instance.ShowWarningMessage(m_useBoxNotEnoughMsg.title.Name,
                        string.Format(m_useBoxNotEnoughMsg.content.Name, it2.Desc.Name));
                }

                return;
            // For a key, its value names the box; m_curUseItem is switched to the box, so the
            // request that follows uses the box instead of the key.
            case ItemType.KEY:
                ItemTemplate it3 = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(it.value);

                if (ItemManager.Ins.GetItems().Exists((ItemPacket content) =>
                {
                    return (content.template == it3.ID && content.count > 0);
                }))
                {
                    m_curUseItem = it3.ID;

                    WarningSystem.Instance.ShowWarningMessageYesNo(m_useBoxCheckMsg.title.Name,
                        string.Format(m_useBoxCheckMsg.content.Name, it3.Desc.Name),
                        string.Format(m_useBoxCheckMsg.sub_content.Name, it.Desc.Name),
                        OnUseSure, null);
                }
                else
                {
                    WarningSystem.Instance.ShowWarningMessage(m_useBoxNotExistMsg.title.Name,
                        string.Format(m_useBoxNotExistMsg.content.Name, it3.Desc.Name));
                }

                return;
            // Favorite items don't send a use request here; they trigger the same handlers as the
            // favorite button.
            case ItemType.FAV:
                EventDelegate.Execute(m_bindFavBtn.onClick);
                return;
            case ItemType.ROLE_PIECE:
                {
                    WarningSystem.Instance.ShowWarningMessageYesNo(m_useItemCheckMsg.title.Name,
                        string.Format(m_useCharPieceMsg.content.Name, it.Desc.Name), null, OnUseSure, null);
                    return;
                }
            case ItemType.WEAPON_PIECE:
                {
                    WarningSystem.Instance.ShowWarningMessageYesNo(m_useItemCheckMsg.title.Name,
                        string.Format(m_useWeaponPieceMsg.content.Name, it.Desc.Name), null, OnUseSure, null);
                    return;
                }
            // Other item types open a count window, and OnUseSureFromWindow sends the chosen
            // amount.
            default:
                {
                    m_useWindows.Apply(it, ItemManager.Ins.GetItemAmount(m_curUseItem), OnUseSureFromWindow);
                    return;
                }
        }
    }

    /// <summary>
    /// Sends a use request for one unit of m_curUseItem; the reply comes to HandleItemUseResponse
    /// through the dispatcher, not as a return value.
    /// </summary>
    public void OnUseSure()
    {
        ItemUseRequest req = new ItemUseRequest();
        req.ID = m_curUseItem;
        req.count = 1;

        UnityWebRequest.Instance.Post(req);
    }

    public void OnUseSureFromWindow()
    {
        // A count of zero or less from the window sends nothing.
        if (m_useWindows.m_count <= 0)
            return;

        ItemUseRequest req = new ItemUseRequest();
        req.ID = m_curUseItem;
        req.count = m_useWindows.m_count;

        UnityWebRequest.Instance.Post(req);
    }

    /// <summary>
    /// Decides whether a box result can offer another open: only BOX and KEY items qualify, and
    /// only while a matching key or box stack with a positive count is still held; all other types
    /// return false.
    /// </summary>
    public bool CanUseAgain()
    {
        ItemTemplate it = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(m_curUseItem);

        switch (it.m_itemType)
        {
            case ItemType.BOX:
                ItemTemplate it2 = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAll().Find((ItemTemplate content) =>
                {
                    return ((content.m_itemType == ItemType.KEY) && content.value == it.ID);
                });

                if (!ItemManager.Ins.GetItems().Exists((ItemPacket content) =>
                {
                    return (content.template == it2.ID && content.count > 0);
                }))
                {
                    return false;
                }

                break;
            case ItemType.KEY:
                ItemTemplate it3 = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(it.value);


                if (!ItemManager.Ins.GetItems().Exists((ItemPacket content) =>
                {
                    return (content.template == it3.ID && content.count > 0);
                }))
                {
                    return false;
                }

                break;
            default:
                return false;
        }

        return true;
    }

    public void HandleItemUseResponse(string jsonString)
    {
        ItemUseResponse response = JsonConverter.ToObject<ItemUseResponse>(jsonString);

        // A failed response shows nothing. The reply is read against m_curUseItem's type, so after
        // a key use it is treated as a box because OnUseInner swapped in the box id.
        if(response.success)
        {
            ItemTemplate it = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(m_curUseItem);
            switch (it.m_itemType)
            {
                case ItemType.APEVENT:
                case ItemType.COIN:
                    {
                        ShowUseReward(it);
                        break;
                    }
                case ItemType.GIFT:
                    {
                        ShowGetReward(it);
                        break;
                    }
                case ItemType.BOX:
                    {
                        // For boxes the response's extra field is read as a gift template id; for
                        // pieces it is read as the id of the card or weapon that was made.
                        ShowGift(response.extra);
                        break;
                    }
                case ItemType.ROLE_PIECE:
                    {
                        ShowGetReward(it);
                        PlayerTemplate role = DataManager.instance.GetStorage<PlayerTemplateStorage>().GetAt(CardManager.Ins.GetCard(response.extra).template);
                        WarningSystem.Instance.ShowWarningPicture(UICommon.generateCharAtlasByID( role.m_iconImage ),role.m_iconImage.ToString());
                        break;
                    }
                case ItemType.WEAPON_PIECE:
                    {
                        ShowGetReward(it);
                        WeaponTemplate weapon = DataManager.instance.GetStorage<WeaponTemplateStorage>().GetAt(WeaponManager.Ins.GetWeapon(response.extra).m_template);
                        WarningSystem.Instance.ShowWarningPicture(weapon.m_describe);
                        break;
                    }

            }
        }

    }

    void ShowUseReward(ItemTemplate a_it)
    {
        WarningSystem.Instance.ShowWarningMessage(m_userItemRewardMsg2.title.Name,
                        string.Format(m_userItemRewardMsg2.content.Name, a_it.Desc.Name));
    }

    void ShowGetReward(ItemTemplate a_it)
    {
        WarningSystem.Instance.ShowWarningMessage(m_userItemRewardMsg.title.Name,
                        string.Format(m_userItemRewardMsg.content.Name, a_it.Desc.Name));
    }

    /// <summary>
    /// Builds the box result message from the first non-empty reward kind, checked in order: coins,
    /// items, characters, weapons, then a fallback from the gift description; only the first
    /// element of that kind is shown.
    /// </summary>
    void ShowGift(int a_giftId)
    {
        GiftTemplate gt = DataManager.instance.GetStorage<GiftTemplateStorage>().GetAt(a_giftId);

        string msg = string.Empty;

        SpriteDescriber sd;  
        if (gt.m_coins.Count > 0)
        {
            GiftCoinDef def = gt.m_coins[0];
            msg = string.Format(m_userBoxRewardMsg.content.Name, UICommon.GetIconDes(def.m_type).Name, def.m_value);
            sd = UICommon.GetIconDes(def.m_type);
        }
        else if (gt.m_bind_items.Count > 0)
        {
            ItemTemplate it = gt.m_bind_items[0].Get();
            // The item amount is read from the same index 0 as the item, so m_itemCount is
            // expected to be indexed in step with m_bind_items.
            int amount = gt.m_itemCount[0];

            switch (it.m_itemType)
            {
                case ItemType.WEAPON_PIECE:
                    msg = string.Format(m_userBoxRewardMsg.content.Name, it.Desc.Name + m_piecePost.Name, amount);
                    break;
                case ItemType.ROLE_PIECE:
                    msg = string.Format(m_userBoxRewardMsg.content.Name, it.Desc.Name + m_soulPost.Name, amount);
                    break;
                default:
                    msg = string.Format(m_userBoxRewardMsg.content.Name, it.Desc.Name, amount);
                    break;
            }
            

            sd = it.Desc;
        }
        else if (gt.m_bind_chars.Count > 0)
        {
            PlayerTemplate role = gt.m_bind_chars[0].Get();
            msg = string.Format(m_userBoxRewardMsg.content.Name, role.m_name.Name);

            sd = new SpriteDescriber();
            sd.m_atlas = UICommon.generateCharAtlasByID( role.m_iconImage );
            sd.m_sprite = role.m_iconImage.ToString();
        }
        else if (gt.m_bind_weapons.Count > 0)
        {
            WeaponTemplate wt = gt.m_bind_weapons[0].Get();
            msg = string.Format(m_userBoxRewardMsg.content.Name, wt.m_describe.Name);

            sd = wt.m_describe;
        }
        else 
        {
            msg = string.Format(m_userItemRewardMsg.content.Name, gt.m_desc.Name);
            sd = UICommon.GetNullIconDes();
        }

        // When another use is possible the dialog's yes button runs OnUseSure again with the same
        // m_curUseItem, which lets the player chain box openings.
        if (CanUseAgain())
        {
            WarningSystem.Instance.ShowWarningMessageYesNo(m_userBoxRewardMsg.title.Name,
                    msg, string.Empty, OnUseSure, null, m_boxAgain.Name, StringTableManager.Instance.GetString(
                                        TextCategory.Resource_SystemMsg, "BTN_NO"));
        }
        else
        {
            WarningSystem.Instance.ShowWarningMessage(m_userBoxRewardMsg.title.Name,
                        msg);
        }
        WarningSystem.Instance.ShowWarningPicture(sd);
        
    }

    /// <summary>
    /// a_id is an m_list index. Adding an index already held or removing one that isn't held
    /// changes nothing, so the price total stays the sum of the selected entries' prices.
    /// </summary>
    public void OnSellToggle(int a_id, bool a_bToggle, int a_price)
    {
        if (a_bToggle)
        {
            if (!m_curSellList.Contains(a_id))
            {
                m_curSellList.Add(a_id);
                m_curPriceNumber.Number += a_price;
            }
        }
        else
        {
            if (m_curSellList.Contains(a_id))
            {
                m_curSellList.Remove(a_id);
                m_curPriceNumber.Number -= a_price;
            }
        }

        m_sellBtn.isEnabled = (m_curSellList.Count > 0);
        m_curSellNumber.Number = m_curSellList.Count;
        m_maxSellNumber.Number = Define.MAX_MULTI_SELECT;
        // The counter turns red once the selection count equals MAX_MULTI_SELECT.
        m_curSellNumber.Color = (m_curSellNumber.Number == m_maxSellNumber.Number) ? Color.red : Color.white;
    }

    /// <summary>
    /// Leaves sell mode completely: clears the selection, hides the sell counters and sell panel,
    /// and brings back the tab buttons.
    /// </summary>
    public void OnResetSell()
    {
        m_curSellList.Clear();
        m_sellBtn.isEnabled = false;
        m_curSellNumber.Number = 0;
        m_curSellNumber.Color = Color.white;
        m_curSellNumber.gameObject.SetActive(false);
        m_curPriceNumber.Number = 0;
        m_curPriceNumber.gameObject.SetActive(false);
        m_maxSellNumber.gameObject.SetActive(false);
        m_sellRoot.SetActive(false);
        ShowTab(true);
        m_btnSellBack.gameObject.SetActive(false);

        for (int i = 0; i < TagCount; ++i)
        {
            // A view with no reset handler has not yet been set up by OnQueryItem, so it is
            // skipped.
            if (ReuseViews[i].mResetSellEvent != null)
            {
                ReuseViews[i].ClearToggle();
                ReuseViews[i].SetSellState(false);
            }
        }
    }

    /// <summary>
    /// The kind of the first entry decides the mode for the whole list; only Normal lists sell, so
    /// a combine picker list sends nothing.
    /// </summary>
    public void OnSell()
    {
        if (m_list.Count == 0)
            return;

        switch (m_list[0].m_applyfrom)
        {
            case ApplyFrom.Normal:
                OnSellInner();
                break;
        }
    }

    void OnSellInner()
    {
        SellItemRequest req = new SellItemRequest();
        // Each selected entry goes to the request list for its kind: normal items by template id,
        // random items by their id, and stones, the remaining kind, by stone id.
        foreach(int iter in m_curSellList)
        {
            BagStruct bs = m_list[iter];
            if( bs.m_type == BagType.NormalItem )
            {
                req.list1.Add(bs.sub_id);
            }
            else if( bs.m_type == BagType.RandomItem)
            {
                req.list2.Add(bs.sub_id);
            }
            else
            {
                req.list3.Add(bs.sub_id);
            }
        }

        // The verify field carries the encrypted number of selected entries alongside the three
        // lists.
        req.verify = SecretEncrypt.Encrypt(m_curSellList.Count.ToString());

        UnityWebRequest.Instance.Post(req);
    }

    public void HandleSellItemResponse(string jsonString)
    {
        SellItemResponse response = JsonConverter.ToObject<SellItemResponse>(jsonString);

        if (response.success)
        {
            // The success message uses the price total still held in m_curPriceNumber from the
            // selection.
            WarningSystem.Instance.ShowWarningMessage(m_bagSellSuccessMsg.title.Name,
                        string.Format(m_bagSellSuccessMsg.content.Name, m_curPriceNumber.Number));
        }

        // The selection is dropped on both success and failure.
        m_curSellList.Clear();
    }
    /// <summary>
    /// Toggles sell mode, using the sell counter's visibility as the current state; every tab's
    /// views are then told the new state and lose their toggles.
    /// </summary>
    public override void Sell()
    {
        if (m_curSellNumber.gameObject.activeSelf)
        {
            m_curSellNumber.gameObject.SetActive(false);
            m_maxSellNumber.gameObject.SetActive(false);
            m_curPriceNumber.gameObject.SetActive(false);
            m_sellBtn.gameObject.SetActive(false);
            m_sellBtn.isEnabled = false;
            m_sellRoot.SetActive(false);
            ShowTab(true);
            m_btnSellBack.gameObject.SetActive(false);
        }
        else
        {
            m_curSellNumber.gameObject.SetActive(true);
            m_maxSellNumber.gameObject.SetActive(true);
            m_curPriceNumber.gameObject.SetActive(true);
            m_sellBtn.gameObject.SetActive(true);
            m_sellRoot.SetActive(true);
            ShowTab(false);
            m_btnSellBack.gameObject.SetActive(true);
        }

        for (int i = 0; i < TagCount; ++i)
        {          
            ReuseViews[i].ClearToggle();
            ReuseViews[i].SetSellState(m_curSellNumber.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// Checks run in order: bag already at maximum size, then shop currency below EXPAND_SIZE_COST;
    /// the confirm dialog appears only when both pass.
    /// </summary>
    public override void Expand()
    {
        if (ItemManager.Ins.IsMaxBagSize())
        {
            WarningSystem.Instance.ShowWarningMessage(m_expandItemLimitMsg);
            return;
        }

        if (!UserProfileManager.Ins.IsCoinEnough(CoinDef.SHOP, Define.EXPAND_SIZE_COST))
        {
            WarningSystem.Instance.ShowWarningMessage(m_expandItemNotEnoughMsg.title.Name,
                        m_expandItemNotEnoughMsg.content.Name);

            return;
        }

        WarningSystem.Instance.ShowWarningMessageYesNo(m_expandItemCheckMsg.title.Name,
                        string.Format(m_expandItemCheckMsg.content.Name, Define.EXPAND_SIZE_COST.ToString()),
                        TextCategory.SystemMsg, null, ExpandSure, null);
    }

    public void ExpandSure()
    {
        ExpandBagSizeRequest req = new ExpandBagSizeRequest();

        UnityWebRequest.Instance.Post(req);
    }

    public void HandleBagSizeResponse(string jsonString)
    {
        ExpandBagSizeResponse response = JsonConverter.ToObject<ExpandBagSizeResponse>(jsonString);

        // m_cardSize holds whatever capacity UpdateBagSize last set from the profile, so the size
        // shown depends on the profile sync happening before this response is handled.
        if(response.success)
        {
            WarningSystem.Instance.ShowWarningMessage(m_bagExpandSuccessMsg.title.Name,
                        string.Format(m_bagExpandSuccessMsg.content.Name, m_cardSize.Number));
        }

    }

    /// <summary>
    /// Capacity is the purchased size plus the default. Example: a BagSize of 10 with a default of
    /// 50 shows 60.
    /// </summary>
    public void UpdateBagSize()
    {
        m_cardSize.Number = UserProfileManager.Ins.BagSize + Define.BAG_SIZE_DEFAULT;
        m_gameCoinNumber.Number = UserProfileManager.Ins.GetCoin(CoinDef.GAME);
    }

    void ShowTab(bool a_bShow)
    {
        // Passing true includes inactive children, so tabs hidden earlier can be shown again;
        // objects named "TabPrefab" and "Tip" are left alone.
        UISprite[] eb = m_tab.GetComponentsInChildren<UISprite>(true);
        foreach (UISprite btn in eb)
        {
            if(btn.gameObject.name != "TabPrefab" && btn.gameObject.name != "Tip")
                btn.gameObject.SetActive(a_bShow);
        }
    }
    /// <summary>
    /// Long press on an entry: role pieces open the card info view for the template's first value,
    /// and weapon pieces open the weapon detail view; both return through m_selfAniCallback when
    /// closed, and other types do nothing.
    /// </summary>
    public void OnHold(int a_id)
    {
        ItemTemplate it = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(m_list[a_id].sub_id);
        switch (it.m_itemType)
        {
            case ItemType.ROLE_PIECE:
                {
                    m_cardInfo.ApplyAllInfoFromGallery(it.values[0], 4);
                    m_cardInfo.Open(CardInfoType.AllInfo);
                    m_cardInfo.SetCloseTo(m_selfAniCallback);
                    m_cardInfo.m_selfAniCallback.Execute();
                    break;
                }
            case ItemType.WEAPON_PIECE:
                {
                    m_weaponInfo.LoadDetailByPiece(it);
                    m_weaponInfo.SetCloseTo(m_selfAniCallback);

                    m_mainUITrigger.OpenWeapon();
                    m_weaponTrigger.OpenWeaponDelay();
                    break;
                }
           
        }
    }

    /// <summary>
    /// Fills tab 0 with COMBINE items whose value bit is set in a_typeMask. Example: value 2 gives
    /// bit 4, and a mask of 5 (bits 1 and 4) gives 4 &amp; 5 = 4, so the item is listed. a_exceptId
    /// is left out, and every entry is marked Combine so using it goes to m_outerUseEvent.
    /// </summary>
    public void ApplyCombineItems(int a_typeMask, int a_exceptId)
    {
        List<ItemPacket> itemList = ItemManager.Ins.GetItems();
        ItemTemplateStorage its = DataManager.instance.GetStorage<ItemTemplateStorage>();

        m_list.Clear();
        m_curSellList.Clear();

        int index = 0;
        // Slot 0 is a placeholder entry with sub_id -1, so real items start at index 1.
        m_list.Add(new BagStruct
        {
            m_type = BagType.NormalItem,
            id = index,
            sub_id = -1,
            m_applyfrom = ApplyFrom.Combine
        });
        ++index;

        foreach (ItemPacket item in itemList)
        {
            if (item.count > 0 && item.template != a_exceptId)
            {
                ItemTemplate it = its.GetAt(item.template);
                if (it.m_itemType == ItemType.COMBINE && ((1 << it.value) & a_typeMask) > 0)
                {
                    m_list.Add(new BagStruct { m_type = BagType.NormalItem, id = index, sub_id = item.template, m_applyfrom = ApplyFrom.Combine });
                    ++index;
                }
            }
        }

        ReuseViews[0].Apply(m_list);
        // The scroll bar is reset so the picker opens at the top of the list.
        ReuseViews[0].m_scrollBar.value = 0.0f;
        ReuseViews[0].OnEnable();

        if (ReuseViews[0].mUseEvent == null)
            ReuseViews[0].mUseEvent += OnUse;
        if (ReuseViews[0].mHoldEvent == null)
            ReuseViews[0].mHoldEvent += OnHold;

        Tab("0");
       
        // The close, size and sell/expand controls are hidden while picking; OnEnter brings them
        // back through showtopbtn.
        hidetopbtn();
    }

    public void hidetopbtn()
    {
        m_btnclosetomain.gameObject.SetActive(false);
        m_bagSize.SetActive(false);
        ShowTab(false);
        UIButton[] eb = m_bag.GetComponentsInChildren<UIButton>(true);
        foreach (UIButton btn in eb)
        {
            // Sell and expand buttons are matched by the names of their instantiated objects, so
            // renaming those prefabs would stop this from finding them.
            if( btn.gameObject.name == "SellObj(Clone)" || btn.gameObject.name == "ExpanObj(Clone)" )
                btn.gameObject.SetActive(false);
        }
    }

    public void showtopbtn()
    {
        m_btnclosetomain.gameObject.SetActive(true);
        m_bagSize.SetActive(true);
        ShowTab(true);
        UIButton[] eb = m_bag.GetComponentsInChildren<UIButton>(true);
        foreach (UIButton btn in eb)
        {
            if (btn.gameObject.name == "SellObj(Clone)" || btn.gameObject.name == "ExpanObj(Clone)")
                btn.gameObject.SetActive(true);
        }
    }
}
