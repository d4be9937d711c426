/*
 * GiftData holds the version number and the gift list that GiftManager saves. The manager
 * registers three server replies in Start and unregisters them in OnDestroy. HandleVerSync picks
 * between a full fetch, a one-time checksum request and a plain notify. Every reply ends in
 * Changed, which marks the data synced, sorts, saves and runs onQueryGift.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GiftData : ProtectData
{
    public List<GiftPacket> m_gifts = new List<GiftPacket>();
}

/// <summary>
/// Keeps the mailbox gifts in step with the server and saves them to GiftData.dat.
/// </summary>
public class GiftManager : ProtectDataManager<GiftData>
{
    [HideInInspector]
    public List<EventDelegate> onQueryGift = new List<EventDelegate>();

    /// <summary>
    /// Set after the first checksum request so that request is sent only once per manager.
    /// </summary>
    bool bCheckSum = false;

    static GiftManager m_instance = null;
    public static GiftManager Ins
    {
        get { return m_instance; }
    }

    void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
            dataFileName = "GiftData.dat";
            m_data = new GiftData();
            Load();
        }
    }

    void Start()
    {
        WebResponseDispatcher.Register("GiftListResponse", GetListResponse);
        WebResponseDispatcher.Register("GiftResponse", GetGiftResponse);
        WebResponseDispatcher.Register("GiftCheckSumResponse", GetCheckSumResponse);
    }

    void OnDestroy()
    {
        WebResponseDispatcher.UnRegister("GiftListResponse", GetListResponse);
        WebResponseDispatcher.UnRegister("GiftResponse", GetGiftResponse);
        WebResponseDispatcher.UnRegister("GiftCheckSumResponse", GetCheckSumResponse);
    }

    public override void AssignData(GiftData data)
    {
        m_data.SVN = data.SVN;
        m_data.m_gifts = data.m_gifts;
    }

    public List<GiftPacket> GetGifts()
    {
        return m_data.m_gifts;
    }

    /// <summary>
    /// A version mismatch requests the full list; matching versions ask once for a checksum; after
    /// that an unsynced manager just marks itself synced and notifies.
    /// </summary>
    public void HandleVerSync(int a_ver)
    {
        if (m_data.SVN != a_ver)
        {
            UnityWebRequest.Instance.Post(new GiftListRequest());
        }
        else if (!bCheckSum)
        {
            UnityWebRequest.Instance.Post(new GiftCheckSumRequest());
            bCheckSum = true;
        }
        else if (!IsSync)
        {
            IsSync = true;
            EventDelegate.Execute(onQueryGift);
        }
    }

    void Changed()
    {
        IsSync = true;
        // Sorting before the save also fixes the order hashed by GetCheckSumResponse.
        m_data.m_gifts.Sort();
        Save();
        EventDelegate.Execute(onQueryGift);
    }

    /// <summary>
    /// The full list comes in its compressed form.
    /// </summary>
    public void GetListResponse(string jsonText)
    {
        GiftListCompressResponse res = JsonConverter.ToObject<GiftListCompressResponse>(jsonText);
        m_data.SVN = res.SVN;
        // Cleared even when res.list is null, so a null list leaves the mailbox empty.
        m_data.m_gifts.Clear();
        if (res.list != null)
        {
            foreach (CompressGiftPacket c in res.list)
            {
                GiftPacket gift = new GiftPacket();
                // Each compressed entry is expanded into a new GiftPacket before it is stored.
                gift.ParseFromCompress(c);
                m_data.m_gifts.Add(gift);
            }
        }
        Changed();
    }

    /// <summary>
    /// A remove_gift of 0 or more deletes that gift; otherwise the gift is replaced.
    /// </summary>
    public void GetGiftResponse(string jsonText)
    {
        GiftResponse res = JsonConverter.ToObject<GiftResponse>(jsonText);
        m_data.SVN = res.SVN;
        if (res.remove_gift >= 0)
        {
            // Both id and bCustom must match, so a custom gift and a normal gift with the same id
            // are kept apart.
            m_data.m_gifts.RemoveAll(x => x.id == res.remove_gift && x.bCustom == res.remove_custom);
        }
        else
        {
            // Drops whatever GiftPacket.Equals matches before adding the new copy, so the gift is
            // replaced, not duplicated.
            m_data.m_gifts.RemoveAll(x => x.Equals(res.gift));
            m_data.m_gifts.Add(res.gift);
        }
        Changed();
    }

    public void GetCheckSumResponse(string jsonText)
    {
        // The hash is taken over an uncompressed GiftListResponse built from local gifts; on a
        // mismatch the full list is fetched again.
        GiftListResponse holder = new GiftListResponse();
        holder.SVN = m_data.SVN;
        holder.list = m_data.m_gifts;
        if (JsonConverter.ToObject<GiftCheckSumResponse>(jsonText).checksum != ItemManager.CheckSum(JsonConverter.ToJson(holder)))
            UnityWebRequest.Instance.Post(new GiftListRequest());
        else
            Changed();
    }
}
