/*
 * Keeps the player's card list and gallery list in a CardData instance held by a scene singleton,
 * and brings both in line with the server. A version number passed to HandleVerSync or
 * HandleVerSync2 decides whether to ask for the full list or only a checksum. The response
 * handlers registered in Start then rebuild, patch or confirm the local list, and mark it dirty
 * with a timestamp. FixedUpdate sorts, saves and fires the onQueryCard or onQueryGallery callbacks
 * once a list has stayed dirty for 0.25 seconds. Every gallery change also recomputes faithSum,
 * which the faith bonus getters read.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 用來管理卡牌相關操作的類別
/// </summary>
public class CardManager : ProtectDataManager<CardData>
{
    /// <summary>
    /// Fired from FixedUpdate after the card list settles. OnDestroy sets this to null, which is
    /// why FixedUpdate checks it before executing.
    /// </summary>
    public List<EventDelegate> onQueryCard = new List<EventDelegate>();
    public List<EventDelegate> onQueryGallery = new List<EventDelegate>();

    /// <summary>
    /// Set once the checksum request has gone out, so HandleVerSync sends at most one checksum
    /// request per instance; later matching versions fall through to the sync branch.
    /// </summary>
    bool bCheckSum;                                                 // 是否已經checkSum確認卡片清單
    bool bCheckSum2;                                                // 是否已經checkSum確認屋型清單

    bool m_bQueryCardDirty;                                         // 卡片待比對
    /// <summary>
    /// Time.time of the latest card change. Each new change resets it, so responses that arrive
    /// less than 0.25 s apart lead to a single sort, save and callback.
    /// </summary>
    float m_cardDirtyTime;                                          // 卡片更新延遲計時

    bool m_bQueryGalleryDirty;                                      // gallery待比對
    float m_galleryDirtyTime;                                       // gallery更新延遲計時

    /// <summary>
    /// Public because CheckParamDictionary binds an EventDelegate parameter to this field by its
    /// name string.
    /// </summary>
    [HideInInspector]
    public int m_checkID = 0;

    public EventDelegate onQueryUpdateDictionary = new EventDelegate();

    /// <summary>
    /// Awake fills this with four zeros; index 0 to 3 matches the gallery type value, and
    /// GetFaithSum maps HeroFaith to it through FAITH_TRANS.
    /// </summary>
    public List<int> faithSum = new List<int>();                         // 各屬性的總信仰點數，依據(HeroFaith)排列

    #region SingleTon instance
    private static CardManager m_instance = null;
    public static CardManager Ins
    {
        get { return m_instance; }
    }
    #endregion

    #region MonoBehaviour
    /// <summary>
    /// Only the first instance becomes Ins and loads data; later instances leave Ins unchanged and
    /// skip Load. dataFileName must be set before Load is called.
    /// </summary>
    void Awake()
    {
        if(m_instance == null)
        {
            m_instance = this;
            dataFileName = "CardData.dat";
            m_data = new CardData();
            // CalFaithSum and the getters index slots 0 to 3, so exactly four slots must exist
            // before any gallery response arrives.
            for(int i=0;i<4;++i)
            {
                faithSum.Add(0);
            }
            Load();
        }
    }
	/// <summary>
	/// Each response name is routed to its handler; the strings must match the names the dispatcher
	/// receives, or the handler never runs.
	/// </summary>
	void Start()
    {      
        WebResponseDispatcher.Register("QueryCardAllResponse",GetListResponse);
        WebResponseDispatcher.Register("QueryFavAllResponse",GetGalleryListResponse);
        WebResponseDispatcher.Register("QueryCardCheckSumResponse",GetListCheckSumResponse);
        WebResponseDispatcher.Register("QueryFavCheckSumResponse",GetGalleryCheckSumResponse);
        WebResponseDispatcher.Register("QueryCardResponse",GetCardResponse);
        WebResponseDispatcher.Register("QueryFavResponse",GetGalleryResponse);
	}

    /// <summary>
    /// Removes the same six name/handler pairs that Start added, then drops the callback lists.
    /// </summary>
    void OnDestroy()
    {
        WebResponseDispatcher.UnRegister("QueryCardAllResponse",GetListResponse);
        WebResponseDispatcher.UnRegister("QueryFavAllResponse",GetGalleryListResponse);
        WebResponseDispatcher.UnRegister("QueryCardCheckSumResponse",GetListCheckSumResponse);
        WebResponseDispatcher.UnRegister("QueryFavCheckSumResponse",GetGalleryCheckSumResponse);
        WebResponseDispatcher.UnRegister("QueryCardResponse",GetCardResponse);
        WebResponseDispatcher.UnRegister("QueryFavResponse",GetGalleryResponse);
        onQueryCard.Clear();
        onQueryCard = null;
        onQueryGallery.Clear();
        onQueryGallery = null;
    }

    public override void FixedUpdate()
    {
        // Example: a change marked at 10.00 s is skipped by a FixedUpdate at 10.20 s and flushed
        // by the first one after 10.25 s.
        if (m_bQueryCardDirty && Time.time - m_cardDirtyTime > 0.25f)
        {
            m_bQueryCardDirty = false;
            // Sorted before Save, so both the stored order and the order callbacks see follow
            // CardPacket's comparison.
            m_data.m_cards.Sort();
            Save();
            
            if (onQueryCard != null)
            {
                EventDelegate.Execute(onQueryCard);
            }
        }

        if (m_bQueryGalleryDirty && Time.time - m_galleryDirtyTime > 0.25f)
        {
            m_bQueryGalleryDirty = false;
            m_data.m_gallerys.Sort();
            Save();

            if (onQueryGallery != null)
            {
                EventDelegate.Execute(onQueryGallery);
            }
        }
    }
    #endregion

    /// <summary>
    /// 將本機暫存的資料同步成輸入的需求
    /// </summary>
    /// <param name="data">目標區域同步資料</param>
    public override void AssignData(CardData data)
    {
        // Takes data's list references rather than copying them, so later edits through this
        // manager also change data's lists. Only the card list is sorted here.
        m_data.SVN = data.SVN;
        m_data.m_cards = data.m_cards; m_data.m_cards.Sort();
        m_data.SVN2 = data.SVN2;
        m_data.m_gallerys = data.m_gallerys;
        m_data.galleryCount = data.galleryCount;
    }

    #region CardManage
    /// <summary>
    /// 取得卡片集
    /// </summary>
    public List<CardPacket> GetCards()
    {
        return m_data.m_cards;
    }
    
    /// <summary>
    /// 依據id取得卡片資訊
    /// </summary>
    /// <returns>The card.</returns>
    /// <param name="a_id">卡片流水號(ID)</param>
    public CardPacket GetCard(int a_id)
    {
        return m_data.m_cards.Find( content => content.id == a_id);
    }

    /// <summary>
    /// 確認是否存在同樣Id的卡片
    /// </summary>
    /// <returns>The card.</returns>
    /// <param name="a_id">卡片流水號(ID)</param>
    public bool ExistCard(int a_id)
    {
        return m_data.m_cards.Exists(content => content.id == a_id);
    }

    /// <summary>
    /// 是否超過可擁有的卡片數量
    /// </summary>
    /// <returns>true 超過數量 </returns>
    public bool IsOverCardSize(int a_newCardCount = 0)
    {
        // Capacity is CardSize plus CARD_SIZE_DEFAULT. Example: 48 cards, 3 new, capacity 50 gives
        // 51 > 50, so true.
        return m_data.m_cards.Count + a_newCardCount > (UserProfileManager.Ins.CardSize + Define.CARD_SIZE_DEFAULT);
    }

    /// <summary>
    /// 判斷是否達到最大可持有數
    /// </summary>
    public bool IsMaxCardSize()
    {
        // Looks only at capacity, not at the current card count: true once capacity has reached
        // CARD_SIZE_LIMIT.
        return (UserProfileManager.Ins.CardSize + Define.CARD_SIZE_DEFAULT) >= Define.CARD_SIZE_LIMIT;
    }
    #endregion

    #region GalleryManager
    /// <summary>
    /// 取得觀音像集
    /// </summary>
    public List<GalleryPacket> GetGallerys()
    {
        return m_data.m_gallerys;
    }
    #endregion

    #region WebFuction

    /// <summary>
    /// 查詢特定卡片(回調只會回傳該卡片)
    /// </summary>
    /// <param name="a_id">卡片石流水號</param>
    public void QueryCard(int a_id)
    {
        // The reply comes back through GetCardResponse.
        QueryCardSingleRequest query = new QueryCardSingleRequest();
        query.ID = a_id;
        UnityWebRequest.Instance.Post(query);
    }

    /// <summary>
    /// Works in three stages across calls: a version mismatch asks for the full list; a match asks
    /// for a checksum the first time; a later match marks the list synced.
    /// </summary>
    public void HandleVerSync(int a_ver)
    {
        if (m_data.SVN != a_ver)
        {
            QueryCardAllRequest query = new QueryCardAllRequest();
            UnityWebRequest.Instance.Post(query);
        }
        else if (!bCheckSum)
        {
            QueryCardCheckSumRequest request = new QueryCardCheckSumRequest();
            UnityWebRequest.Instance.Post(request);
            bCheckSum = true;
        }
        else if(!IsSync)
        {
            // Reached only when the version matches and the checksum was already requested. It
            // marks the list synced and schedules the usual delayed flush.
            IsSync = true;
            m_bQueryCardDirty = true;
            m_cardDirtyTime = Time.time;
        }
    }

    /// <summary>
    /// Same first two stages as HandleVerSync for the gallery, but with no third stage, so IsSync
    /// is set here only through GetGalleryCheckSumResponse.
    /// </summary>
    public void HandleVerSync2(int a_ver)
    {
        if (m_data.SVN2 != a_ver)
        {
            QueryFavAllRequest query = new QueryFavAllRequest();
            UnityWebRequest.Instance.Post(query);
        }
        else if (!bCheckSum2)
        {
            QueryFavCheckSumRequest request = new QueryFavCheckSumRequest();
            UnityWebRequest.Instance.Post(request);
            bCheckSum2 = true;
        }
    }

    public void GetCardResponse(string jsonText)
    {
        // Empty text is ignored entirely: no version change and no dirty mark.
        if (jsonText.Length > 0)
        {
            QueryCardResponse response = JsonConverter.ToObject<QueryCardResponse>(jsonText);
            if(response != null)
            {
                m_data.SVN = response.SVN;
                // A value of zero or more means delete that card id. A negative value means
                // response.card holds a card to insert or replace.
                if (response.remove_card >= 0)
                {
                    // 指定刪除卡片
                    m_data.m_cards.RemoveAll(content => content.id == response.remove_card);
                }
                else
                {
                    // RemoveAll followed by Add keeps at most one entry per id, whether or not the
                    // card already existed.
                    m_data.m_cards.RemoveAll(content => content.id == response.card.id);
                    m_data.m_cards.Add(response.card);
                    CheckParamDictionary(response.card.id);

                    // 如果沒觀音像拿要求
                    if (!m_data.m_gallerys.Exists(content => content.template == response.card.template && content.type == response.card.attribute))
                    {
                        // Sent only when no gallery entry matches this card's template and
                        // attribute; the reply goes to GetGalleryResponse.
                        QueryFavRequest req = new QueryFavRequest();
                        req.template = response.card.template;
                        req.type = response.card.attribute;
                        UnityWebRequest.Instance.Post(req, false);  //觀音像不是即時的資訊，不需要跳出loading畫面
                    }
                }

                m_bQueryCardDirty = true;
                m_cardDirtyTime = Time.time;
            }
        }
    }
    
    /// <summary>
    /// Replaces the whole list. Because it is cleared first, an empty or unparseable reply leaves
    /// no cards, yet still sets IsSync and marks the list dirty.
    /// </summary>
    public void GetListResponse(string jsonText)
    {
        IsSync = true;
        m_data.m_cards.Clear();
        if (jsonText.Length > 0)
        {
            QueryCardAllCompressResponse response = JsonConverter.ToObject<QueryCardAllCompressResponse>(jsonText);
            if (response != null && response.list != null)
            {
                m_data.SVN = response.SVN;
                foreach (CompressCardPacket cardData in response.list)
                {
                    CardPacket newCard = new CardPacket();
                    newCard.ParseFromCompress(cardData);
                    m_data.m_cards.Add(newCard);
                }
            }
        }
        m_bQueryCardDirty = true;
        m_cardDirtyTime = Time.time;

        // Passes -1 instead of a single card id after a full rebuild.
        CheckParamDictionary(-1);
    }

    public void GetListCheckSumResponse(string jsonText)
    {
        if (jsonText.Length > 0)
        {
            QueryCardCheckSumResponse response = JsonConverter.ToObject<QueryCardCheckSumResponse>(jsonText);

            // Rebuilds the local state in the full-list response shape, so its JSON can be hashed
            // and compared with the server's checksum.
            QueryCardAllResponse holder = new QueryCardAllResponse();
            holder.SVN = m_data.SVN;
            holder.list = m_data.m_cards;
            string m_jsonText = JsonConverter.ToJson<QueryCardAllResponse>(holder);
            // Adds a space after every colon and comma, including those inside string values. The
            // hash comparison depends on this exact text.
            m_jsonText = m_jsonText.Replace(":", ": ");
            m_jsonText = m_jsonText.Replace(",", ", ");

            // On a mismatch the full list is fetched again. On a match the local list is kept and
            // marked synced.
            if(response.checksum != MD5Utility.CalculateHash(m_jsonText))
            {
                QueryCardAllRequest query = new QueryCardAllRequest();
                UnityWebRequest.Instance.Post(query);
            }
            else
            {
                IsSync = true;
                m_bQueryCardDirty = true;
                m_cardDirtyTime = Time.time;
            }
        }
    }
    
    public void GetGalleryResponse(string jsonText)
    {
        if (jsonText.Length > 0)
        {
            QueryFavResponse response = JsonConverter.ToObject<QueryFavResponse>(jsonText);
            if(response != null)
            {
                m_data.SVN2 = response.SVN;
                // A gallery entry is identified by its template and type pair. The old entry is
                // replaced, so the pair stays unique.
                m_data.m_gallerys.RemoveAll(content => content.template ==response.fav.template && content.type == response.fav.type);
                m_data.m_gallerys.Add(response.fav);

                CalFaithSum();

                m_bQueryGalleryDirty = true;
                m_galleryDirtyTime = Time.time;
            }
        }
    }

    public void GetGalleryListResponse(string jsonText)
    {
        m_data.m_gallerys.Clear();
        if (jsonText.Length > 0)
        {
            QueryFavAllCompressResponse response = JsonConverter.ToObject<QueryFavAllCompressResponse>(jsonText);
            if (response != null && response.list != null)
            {
                m_data.SVN2 = response.SVN;
                foreach (CompressGalleryPacket galleryData in response.list)
                {
                    GalleryPacket newGallery = new GalleryPacket();
                    newGallery.ParseFromCompress(galleryData);
                    m_data.m_gallerys.Add(newGallery);
                }
            }
            // Runs only for non-empty text, so an empty reply leaves faithSum at its previous
            // values while the list is empty.
            CalFaithSum();
        }

        m_bQueryGalleryDirty = true;
        m_galleryDirtyTime = Time.time;
    }

    public void GetGalleryCheckSumResponse(string jsonText)
    {
        if (jsonText.Length > 0)
        {
            QueryFavCheckSumResponse response = JsonConverter.ToObject<QueryFavCheckSumResponse>(jsonText);

            QueryFavAllResponse holder = new QueryFavAllResponse();
            holder.SVN = m_data.SVN2;
            holder.list = m_data.m_gallerys;
            string m_jsonText = JsonConverter.ToJson<QueryFavAllResponse>(holder);
            m_jsonText = m_jsonText.Replace(":", ": ");
            m_jsonText = m_jsonText.Replace(",", ", ");

            if (response.checksum != MD5Utility.CalculateHash(m_jsonText))
            {
                QueryFavAllRequest query = new QueryFavAllRequest();
                UnityWebRequest.Instance.Post(query);
            }
            else
            {
                // Recomputed even on a match, because a list loaded from file has not passed
                // through CalFaithSum yet.
                CalFaithSum();

                IsSync = true;
                m_bQueryGalleryDirty = true;
                m_galleryDirtyTime = Time.time;
            }
        }
    }
    #endregion

    /// <summary>
    /// 計算各屬性觀音像總互補點數
    /// </summary>
    private void CalFaithSum()
    {
        // 重新計算各屬性的總和
        for (int x = 0; x < 4; ++x)
        {
            // Each of the four slots is rebuilt from zero, using only the entries whose type
            // equals the slot index.
            faithSum[x] = 0;
            int rank = 0;
            List<GalleryPacket> list = m_data.m_gallerys.FindAll(content => content.type  == x);
            list.ForEach(content =>
            {
                // Counts how many leading FavExp thresholds the value reaches. With FavExp [10,
                // 50, 100], a value of 60 gives 2, a value below 10 gives 0 and 100 or more gives
                // 3.
                for (rank = 0; rank < DataManager.Config.FavExp.Count && content.value >= DataManager.Config.FavExp[rank]; ++rank) { }
                faithSum[x] += rank;
            });

            // The sum of ranks is capped at FAITH_SUM_MAX.
            faithSum[x] = Mathf.Clamp(faithSum[x], 0, Define.FAITH_SUM_MAX);
        }
    }

    /// <summary>
    /// 依據invoke進來的需求回傳，特定屬性的總和點數
    /// </summary>
    /// <param name="faith">屬性</param>
    public int GetFaithSum(HeroFaith faith)
    {
        // FAITH_TRANS converts the enum value into a faithSum slot index.
        int index = Define.FAITH_TRANS[(int)faith];
        return faithSum[index];
    }

    /// <summary>
    /// 依據觀音像信仰點數，回傳該屬性增加的數值percentage
    /// </summary>
    /// <param name="faith">屬性</param>
    /// <returns>percentage</returns>
    public float FaithAddUpPct(HeroFaith faith)
    {
        int index = Define.FAITH_TRANS[(int)faith];
        return FaithAddUpPct(index);        
    }

    public float FaithAddUpPct(int faith)
    {
        //每100點，增益提升 2.5％。
        int _count = faithSum[faith];
        // Integer division gives whole steps of 100 only. For example, 250 gives 2 and so 5.0,
        // while 99 gives 0.
        int diff_count = _count / 100;
        return diff_count * 2.5f;
    }

    /// <summary>
    /// 設定檢查用的卡片ID並觸發字典更新事件
    /// </summary>
    /// <param name="id"></param>
    public void CheckParamDictionary(int id)
    {
        // The parameter reads this field by its name string, so renaming m_checkID means changing
        // that string as well.
        m_checkID = id;
        EventDelegate.Parameter m_para = new EventDelegate.Parameter(this, "m_checkID");
        // Puts the parameter into slot 0 of the delegate's parameter array before executing it.
        onQueryUpdateDictionary.parameters.SetValue(m_para, 0);
        onQueryUpdateDictionary.Execute();
    }
}
