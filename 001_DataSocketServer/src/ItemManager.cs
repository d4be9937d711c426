/*
 * Holds the player's items and random items, loaded from ItemData.dat on Awake and kept in step
 * with the server. HandleVerSync decides, by comparing the saved version with the server's,
 * whether to fetch both lists, check them by checksum, or mark them synced. The response handlers
 * replace or patch the lists, then Changed sorts them, saves the file and runs the onQueryItem
 * listeners. The checksum handlers hash the local list as JSON and fetch the full list again on a
 * mismatch. The bag helpers count the stored entries against the bought bag size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemData : ProtectData
{
    public List<ItemPacket> m_items = new List<ItemPacket>();
    public List<RandomItemPacket> m_randomItems = new List<RandomItemPacket>();
}

/// <summary>
/// Keeps the item and random item (box) lists in step with the server and saves them to
/// ItemData.dat.
/// </summary>
public class ItemManager : ProtectDataManager<ItemData>
{
    [HideInInspector]
    public List<EventDelegate> onQueryItem = new List<EventDelegate>();

    /// <summary>
    /// Set when the first matching-version call sends the checksum requests; it is not cleared
    /// here, so later matching calls go straight to marking the lists synced.
    /// </summary>
    bool bCheckSum = false;

    static ItemManager m_instance = null;
    public static ItemManager Ins
    {
        get { return m_instance; }
    }

    void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
            dataFileName = "ItemData.dat";
            // A fresh ItemData gives empty lists before Load runs.
            m_data = new ItemData();
            Load();
        }
    }

    void Start()
    {
        WebResponseDispatcher.Register("QueryItemAllResponse", GetListResponse);
        WebResponseDispatcher.Register("QueryItemSingleResponse", GetItemResponse);
        WebResponseDispatcher.Register("QueryItemCheckSumResponse", GetCheckSumResponse);
        WebResponseDispatcher.Register("QueryRandomItemAllResponse", GetRandomListResponse);
        WebResponseDispatcher.Register("QueryRandomItemSingleResponse", GetRandomItemResponse);
        WebResponseDispatcher.Register("QueryRandomItemCheckSumResponse", GetRandomCheckSumResponse);
    }

    void OnDestroy()
    {
        WebResponseDispatcher.UnRegister("QueryItemAllResponse", GetListResponse);
        WebResponseDispatcher.UnRegister("QueryItemSingleResponse", GetItemResponse);
        WebResponseDispatcher.UnRegister("QueryItemCheckSumResponse", GetCheckSumResponse);
        WebResponseDispatcher.UnRegister("QueryRandomItemAllResponse", GetRandomListResponse);
        WebResponseDispatcher.UnRegister("QueryRandomItemSingleResponse", GetRandomItemResponse);
        WebResponseDispatcher.UnRegister("QueryRandomItemCheckSumResponse", GetRandomCheckSumResponse);
    }

    public override void AssignData(ItemData data)
    {
        // The lists are taken as the same objects held by data, not copies.
        m_data.SVN = data.SVN;
        m_data.m_items = data.m_items;
        m_data.m_randomItems = data.m_randomItems;
    }

    public List<ItemPacket> GetItems()
    {
        return m_data.m_items;
    }

    public List<RandomItemPacket> GetRandomItems()
    {
        return m_data.m_randomItems;
    }

    public int GetItemAmount(int a_template)
    {
        return m_data.m_items.Find(x => x.template == a_template).count;
    }

    public int ItemAmountOnType(ItemType a_type)
    {
        ItemTemplateStorage storage = DataManager.instance.GetStorage<ItemTemplateStorage>();
        int sum = 0;
        // Example: two packets of the asked type with counts 3 and 2 give 5; packets of other
        // types add nothing.
        foreach (ItemPacket item in m_data.m_items)
        {
            if (storage.GetAt(item.template).m_itemType == a_type)
                sum += item.count;
        }
        return sum;
    }

    /// <summary>
    /// The bag counts one entry per item kind, one per random item and one per unequipped stone,
    /// as the bag screen lists them.
    /// </summary>
    public bool IsOverBagSize(int a_newCount = 0)
    {
        // Example: 10 kinds in stock, random items with counts 3 and 1, and stones totalling 6 use
        // 20 places; with a_newCount 2 the bag is over when 22 exceeds BagSize plus
        // BAG_SIZE_DEFAULT.
        int used = m_data.m_items.FindAll(x => x.count > 0).Count;
        foreach (RandomItemPacket r in m_data.m_randomItems)
            used += r.count;
        foreach (EnchantStone s in EnchantStoneManager.Ins.GetEnchantStoneList(SlotType.ALL, false))
            used += s.m_count;
        // Strictly greater, so a bag filled exactly to its size is not over.
        return used + a_newCount > UserProfileManager.Ins.BagSize + Define.BAG_SIZE_DEFAULT;
    }

    public bool IsMaxBagSize()
    {
        // True once the bought size plus the default reaches the limit, so no more bag size can be
        // added.
        return UserProfileManager.Ins.BagSize + Define.BAG_SIZE_DEFAULT >= Define.BAG_SIZE_LIMIT;
    }

    public void QueryItem(int a_id)
    {
        QueryItemSingleRequest req = new QueryItemSingleRequest();
        req.ID = a_id;
        UnityWebRequest.Instance.Post(req);
    }

    /// <summary>
    /// A different version fetches both lists; the same one asks for the checksums once, and the
    /// call after that marks the lists synced.
    /// </summary>
    public void HandleVerSync(int a_ver)
    {
        // Example: saved version 7 and server 8 fetch both lists; server 7 sends the checksum
        // requests on the first call and marks the lists synced on the next.
        if (m_data.SVN != a_ver)
        {
            UnityWebRequest.Instance.Post(new QueryItemAllRequest());
            UnityWebRequest.Instance.Post(new QueryRandomItemAllRequest());
        }
        else if (!bCheckSum)
        {
            UnityWebRequest.Instance.Post(new QueryItemCheckSumRequest());
            UnityWebRequest.Instance.Post(new QueryRandomItemCheckSumRequest());
            bCheckSum = true;
        }
        else if (!IsSync)
        {
            // The IsSync check makes the listeners run only once for this step.
            IsSync = true;
            EventDelegate.Execute(onQueryItem);
        }
    }

    void Changed()
    {
        // Every change sorts both lists, saves the file and notifies onQueryItem, in that order.
        m_data.m_items.Sort();
        m_data.m_randomItems.Sort();
        Save();
        EventDelegate.Execute(onQueryItem);
    }

    public void GetListResponse(string jsonText)
    {
        // A full list counts as synced; a null list from the server becomes an empty one.
        IsSync = true;
        QueryItemAllResponse res = JsonConverter.ToObject<QueryItemAllResponse>(jsonText);
        m_data.SVN = res.SVN;
        m_data.m_items = res.list ?? new List<ItemPacket>();
        Changed();
    }

    public void GetItemResponse(string jsonText)
    {
        QueryItemSingleResponse res = JsonConverter.ToObject<QueryItemSingleResponse>(jsonText);
        m_data.SVN = res.SVN;
        // A remove_item of 0 or more deletes that template; otherwise the item is replaced.
        int template = res.remove_item >= 0 ? res.remove_item : res.item.template;
        // Example: remove_item 12 drops template 12 and adds nothing; remove_item -1 with an item
        // of template 30 drops the old 30 entry and adds the new one, so that template appears
        // once.
        m_data.m_items.RemoveAll(x => x.template == template);
        if (res.remove_item < 0)
            m_data.m_items.Add(res.item);
        Changed();
    }

    public void GetCheckSumResponse(string jsonText)
    {
        // The holder gives the local data the same shape as the full-list response, so its JSON
        // can be hashed like the server's.
        QueryItemAllResponse holder = new QueryItemAllResponse();
        holder.SVN = m_data.SVN;
        holder.list = m_data.m_items;
        // A mismatch fetches the full list again; a match marks the lists synced.
        if (JsonConverter.ToObject<QueryItemCheckSumResponse>(jsonText).checksum != CheckSum(JsonConverter.ToJson(holder)))
            UnityWebRequest.Instance.Post(new QueryItemAllRequest());
        else
            IsSync = true;
    }

    public void GetRandomListResponse(string jsonText)
    {
        QueryRandomItemAllResponse res = JsonConverter.ToObject<QueryRandomItemAllResponse>(jsonText);
        // Unlike GetListResponse, this leaves SVN and IsSync as they are.
        m_data.m_randomItems = res.list ?? new List<RandomItemPacket>();
        Changed();
    }

    public void GetRandomItemResponse(string jsonText)
    {
        QueryRandomItemSingleResponse res = JsonConverter.ToObject<QueryRandomItemSingleResponse>(jsonText);
        // Example: remove_item 4 deletes the box with id 4; remove_item -1 replaces the entry
        // whose id is res.item.id.
        int id = res.remove_item >= 0 ? res.remove_item : res.item.id;
        m_data.m_randomItems.RemoveAll(x => x.id == id);
        // When the server flags the item as empty, its entry is only removed.
        if (res.remove_item < 0 && !res.empty)
            m_data.m_randomItems.Add(res.item);
        Changed();
    }

    public void GetRandomCheckSumResponse(string jsonText)
    {
        QueryRandomItemAllResponse holder = new QueryRandomItemAllResponse();
        holder.SVN = m_data.SVN;
        holder.list = m_data.m_randomItems;
        // A matching checksum changes nothing here.
        if (JsonConverter.ToObject<QueryRandomItemCheckSumResponse>(jsonText).checksum != CheckSum(JsonConverter.ToJson(holder)))
            UnityWebRequest.Instance.Post(new QueryRandomItemAllRequest());
    }

    /// <summary>
    /// MD5 of the list's JSON written as the server writes it, with a space after each ':' and ','.
    /// </summary>
    public static string CheckSum(string a_json)
    {
        // Example: {"a":1,"b":2} is hashed as {"a": 1, "b": 2}; characters inside string values
        // are spaced the same way.
        return MD5Utility.CalculateHash(a_json.Replace(":", ": ").Replace(",", ", "));
    }
}
