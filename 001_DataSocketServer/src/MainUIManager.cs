/*
 * Keeps the main screen's player panel in step with the profile: currencies, AP, KP, PP and TP
 * with their maxima, experience, next-rank gains, friends, card count, nickname and leader card
 * icon. Start asks the server to sync AP, subscribes to profile, friend, card and countdown events
 * in Init, fills the displays once, then registers the web response handlers; OnDestroy undoes
 * those subscriptions. Renaming and leader change go through the sub-info panel and the card bag,
 * each ending in a server request whose response handler updates the view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MainUIManager : MonoBehaviour
{
    /// <summary>
    /// 個人資訊區
    /// </summary>
    public GameObject m_subInfo;

    public TweenSpriteNumEx m_tweenShopCoin;
    public TweenSpriteNumEx m_tweenGameCoin;

    public SpriteTime m_apTime;
    public SpriteNumberEx m_curAp, m_curAp2;
    public SpriteNumberEx m_maxAp, m_maxAp2;
    public SpriteNumberEx m_curKp, m_curKp2;
    public SpriteNumberEx m_maxKp, m_maxKp2;

    public SpriteTime m_ppTime;
    public SpriteNumberEx m_curPp, m_curPp2;
    public SpriteNumberEx m_maxPp, m_maxPp2;

    public SpriteNumberEx m_curTp;
    public SpriteNumberEx m_maxTp;
    public UISprite m_TpBar;

    public SpriteNumberEx m_cardCount;

    public SpriteNumberEx m_curFriend;
    public SpriteNumberEx m_maxFriend;

    public SpriteNumberEx m_fp;
    public SpriteNumberEx m_iron;
    public SpriteNumberEx m_soul;

    // 升級
    public SpriteNumberEx m_nextTrain;
    public SpriteNumberEx m_nextCost;
    public SpriteNumberEx m_nextAP;
    public GameObject m_nextAdvance; //取得幾次可以開啟X卡牌的牌組欄位提示

    EventDelegate eventShopCoin;
    EventDelegate eventGameCoin;

    EventDelegate eventSetAP;
    EventDelegate eventSetKP;
    EventDelegate eventSetPP;

    EventDelegate eventAPTime;
    EventDelegate eventKPTime;
    EventDelegate eventPPTime;

    EventDelegate eventSyncParam;

    public EventDelegate m_selfAniCallback;

    public BindAtlasLoader[] m_charIconLoader;
    public UILabel[] m_nickNameLabel;
    public SpriteNumberEx m_playerLevel;
    public SpriteNumberEx m_playerExp;
    public SpriteNumberEx m_playerExpMax;
    public SpriteNumberEx m_playerExpPct;
    public UISprite m_playerExpBar;
    public SpriteNumberEx m_playerCost;

    public UIWidget m_vip; // 這是預留給偽VIP系統的, 並不是在賣的VIP系統
    public SpriteNumberEx m_vipLevel;

    public UISprite m_onCard;
    public List<EffectPlayer> m_useCardEffect;

    //暱稱設定用
    public UIInput m_inputNim;
    public UIButton m_reNameBtn;
    public GameObject m_reNameInfo;

    int m_swapSlotIdL;

    //牌組選擇頁面用
    public CardBagManager m_cardBag;

    public UIWarningMsg m_battleApNotEnoughMsg;

    void OnDestroy()
    {
        m_tweenShopCoin = null;
        m_tweenGameCoin = null;

        m_apTime = null;
        m_curAp = null;
        m_maxAp = null;
        m_curAp2 = null;
        m_maxAp2 = null;

        m_curKp = null;
        m_maxKp = null;
        m_curKp2 = null;
        m_maxKp2 = null;

        m_ppTime = null;
        m_curPp = null;
        m_maxPp = null;
        m_curPp2 = null;
        m_maxPp2 = null;

        m_curTp = null;
        m_maxTp = null;
        m_TpBar = null;

        m_cardCount = null;

        m_curFriend = null;
        m_maxFriend = null;

        m_fp = null;
        m_iron = null;
        m_soul = null;

        // 升級
        m_nextTrain = null;
        m_nextCost = null;
        m_nextAP = null;
        m_nextAdvance = null; //取得幾次可以開啟X卡牌的牌組欄位提示

        m_charIconLoader = null;
        m_nickNameLabel = null;
        m_playerLevel = null;
        m_playerExp = null;
        m_playerExpPct = null;
        m_playerExpMax = null;
        m_playerExpBar = null;
        m_playerCost = null;
        m_vip = null;
        m_vipLevel = null;
        m_onCard = null;
        m_useCardEffect.Clear();
        m_useCardEffect = null;

        m_inputNim = null;
        m_reNameBtn = null;
        m_reNameInfo = null;

        // Unsubscribing runs only while the profile singleton exists; the web handlers below are
        // unregistered in either case.
        if (UserProfileManager.Ins != null)
        {
            UserProfileManager.Ins.onChangeShopCoin.Remove(eventShopCoin);
            UserProfileManager.Ins.onChangeGameCoin.Remove(eventGameCoin);
            UserProfileManager.Ins.onChangeAP.Remove(eventSetAP);
            UserProfileManager.Ins.onChangeKP.Remove(eventSetKP);
            UserProfileManager.Ins.onChangePP.Remove(eventSetPP);
            UserProfileManager.Ins.onSyncParam.Remove(eventSyncParam);

            EventDelegate.Remove(FriendDataManager.Ins.onQuery, this.SetFriend);
            EventDelegate.Remove(CardManager.Ins.onQueryCard, this.SetCardCount);

            // Same index mapping as Init, with index 1 handled as the KP countdown.
            CountDown[] countDowns = UserProfileManager.Ins.gameObject.GetComponentsInChildren<CountDown>();
            if (countDowns[0] != null)
            {
                countDowns[0].onDisplaySecond.Remove(eventAPTime);
            }

            if (countDowns[1] != null)
            {
                countDowns[1].onDisplaySecond.Remove(eventKPTime);
            }

            if (countDowns[2] != null)
            {
                countDowns[2].onDisplaySecond.Remove(eventPPTime);
            }

            eventShopCoin = null;
            eventGameCoin = null;
            eventSetAP = null;
            eventSetKP = null;
            eventSetPP = null;
            eventAPTime = null;
            eventKPTime = null;
            eventPPTime = null;
            eventSyncParam = null;
        }

        WebResponseDispatcher.UnRegister("SyncAPResponse", HandleSyncAP);
        WebResponseDispatcher.UnRegister("UserCardResponse", HandleUserCard);
        WebResponseDispatcher.UnRegister("ChangeNickNameResponse", HandleChangeNick);
    }

    // Use this for initialization
    void Start()
    {
        // SyncAP posts its request first; HandleSyncAP is registered under SyncAPResponse further
        // down in this method.
        SyncAP();
        Init();

        SetGameCoin();
        SetShopCoin();

        SetAP();
        SetKP();
        SetPP();

        SetMaxFP();
        SetFriend();

        SetCardCount();

        SetParam();

        WebResponseDispatcher.Register("SyncAPResponse", HandleSyncAP);
        WebResponseDispatcher.Register("UserCardResponse", HandleUserCard);
        WebResponseDispatcher.Register("ChangeNickNameResponse", HandleChangeNick);

        BGMManager.Ins.ForcePlay(DataManager.Config.BGMMain);
    }

    void Init()
    {
        // Each delegate is kept in a field so OnDestroy can remove the same instance from the
        // profile's event lists.
        eventShopCoin = new EventDelegate(this.SetShopCoin);
        UserProfileManager.Ins.onChangeShopCoin.Add(eventShopCoin);
        eventGameCoin = new EventDelegate(this.SetGameCoin);
        UserProfileManager.Ins.onChangeGameCoin.Add(eventGameCoin);
        eventSetAP = new EventDelegate(this.SetAP);
        UserProfileManager.Ins.onChangeAP.Add(eventSetAP);
        eventSetKP = new EventDelegate(this.SetKP);
        UserProfileManager.Ins.onChangeKP.Add(eventSetKP);
        eventSetPP = new EventDelegate(this.SetPP);
        UserProfileManager.Ins.onChangePP.Add(eventSetPP);

        // Friend and card events are added by method rather than by a stored delegate, and removed
        // the same way in OnDestroy.
        EventDelegate.Add(FriendDataManager.Ins.onQuery, this.SetFriend);
        EventDelegate.Add(CardManager.Ins.onQueryCard, this.SetCardCount);
        eventSyncParam = new EventDelegate(this.SetParam);
        UserProfileManager.Ins.onSyncParam.Add(eventSyncParam);

        // Index 0 is taken as the AP countdown and index 2 as the PP countdown, in the order
        // GetComponentsInChildren returns; fewer than three CountDown components under the profile
        // object makes this indexing throw.
        CountDown[] countDowns = UserProfileManager.Ins.gameObject.GetComponentsInChildren<CountDown>();
        if (countDowns[0] != null)
        {
            // The delegate is built from the method name, and its parameter reads the countdown's
            // DisplaySecond when the event fires, so SetAPTime receives the seconds shown by that
            // countdown.
            eventAPTime = new EventDelegate(this, "SetAPTime");
            eventAPTime.parameters[0] = new EventDelegate.Parameter(countDowns[0], "DisplaySecond");
            countDowns[0].onDisplaySecond.Add(eventAPTime);
        }
        if (countDowns[2] != null)
        {
            eventPPTime = new EventDelegate(this, "SetPPTime");
            eventPPTime.parameters[0] = new EventDelegate.Parameter(countDowns[2], "DisplaySecond");
            countDowns[2].onDisplaySecond.Add(eventPPTime);
        }
    }

    public void SetShopCoin()
    {
        m_tweenShopCoin.TargetNum = UserProfileManager.Ins.GetCoin(CoinDef.SHOP);
    }

    public void SetGameCoin()
    {
        m_tweenGameCoin.TargetNum = UserProfileManager.Ins.GetCoin(CoinDef.GAME);
    }

    public void SetFP()
    {
        m_fp.Number = UserProfileManager.Ins.GetCoin(CoinDef.FP);
        m_iron.Number = UserProfileManager.Ins.GetCoin(CoinDef.Iron);
        m_soul.Number = UserProfileManager.Ins.GetCoin(CoinDef.Soul);
    }

    public void SetMaxFP()
    {
    }

    public void SetTP()
    {
        int curTp = UserProfileManager.Ins.GetCoin(CoinDef.TP);
        m_curTp.Number = curTp;

        m_maxTp.Number = UserProfileManager.Ins.GetCoinMax(CoinDef.TP);
        // Skips the bar when max is zero or less so nothing is divided by zero; with 30 of 120,
        // fill is 0.25.
        if (m_maxTp.Number > 0)
        {
            m_TpBar.fillAmount = (float)m_curTp.Number / (float)m_maxTp.Number;
        }
    }

    public void SetAP()
    {
        int curAp = UserProfileManager.Ins.GetCoin(CoinDef.AP);
        m_curAp.Number = curAp;
        m_curAp2.Number = curAp;
        m_maxAp.Number = UserProfileManager.Ins.GetCoinMax(CoinDef.AP);
        m_maxAp2.Number = UserProfileManager.Ins.GetCoinMax(CoinDef.AP);

        // A full AP pool zeroes the regeneration timer display.
        if (m_curAp.Number >= m_maxAp.Number)
        {
            SetAPTime(0);
        }
    }

    public void SetUseCard()
    {
        int cardPacketId = UserProfileManager.Ins.UseCard;
        CardPacket packet = CardManager.Ins.GetCard(cardPacketId);
        // The icon comes from the template of the card whose id the profile stores as UseCard;
        // each loader gets the atlas built from the template's icon id, plus that id as a string.
        PlayerTemplate template = packet.GetPlayerTemplate();

        for (int i = 0; i < m_charIconLoader.Length; ++i)
        {
            m_charIconLoader[i].LoadedBindAtlas(UICommon.generateCharAtlasByID(template.m_iconImage), template.m_iconImage.ToString());
        }
    }

    public void SetExp()
    {
        m_playerExp.Number = UserProfileManager.Ins.Exp;
        // Rank becomes a list index, clamped: rank 1 reads entry 0, rank 0 also reads entry 0, and
        // a rank past the list end reads the last entry.
        m_playerExpMax.Number = DataManager.Config.PlayerRankExp[Mathf.Clamp(UserProfileManager.Ins.Rank - 1, 0, DataManager.Config.PlayerRankExp.Count - 1)];
        // Guards the division; with 45 of 60 exp the bar fills 0.75 and the percentage shows 75,
        // truncated rather than rounded, so 0.999 gives 99.
        if (m_playerExpMax.Number > 0)
        {
            m_playerExpBar.fillAmount = (float)m_playerExp.Number / (float)m_playerExpMax.Number;
            m_playerExpPct.Number = (int)(m_playerExpBar.fillAmount * 100.0f);
        }
        m_playerLevel.Number = UserProfileManager.Ins.Rank;
        m_playerCost.Number = Formula.TeamCostByRank(UserProfileManager.Ins.Rank);
    }

    public void SetNickName()
    {
        foreach (UILabel nickName in m_nickNameLabel)
        {
            nickName.text = UserProfileManager.Ins.Nickname;
        }
    }

    public void SetVIP()
    {
        // 這是預留給偽VIP系統的, 並不是在賣的VIP系統
        m_vip.enabled = UserProfileManager.Ins.Rank >= Define.ADVANCE_LEVEL;
        // The VIP level group is hidden for negative VIP values and otherwise shows VIP + 1, so a
        // stored 0 displays as 1.
        m_vipLevel.transform.parent.gameObject.SetActive(UserProfileManager.Ins.VIP >= 0);
        m_vipLevel.Number = UserProfileManager.Ins.VIP + 1;

        m_onCard.gameObject.SetActive(UserProfileManager.Ins.IsOnCard);
    }

    public void SetParam()
    {
        // Redraws every rank- and profile-dependent display; Init hooks this method to onSyncParam
        // so a profile sync refreshes all of them.
        SetTP();
        SetFP();
        SetUseCard();
        SetExp();
        SetNickName();
        SetVIP();
        SetNext();
    }

    public void SetAPTime(int a_second)
    {
        m_apTime.TotalSecond = a_second;
    }

    public void SetKP()
    {
        int curKp = UserProfileManager.Ins.GetCoin(CoinDef.KP);
        m_curKp.Number = curKp;
        m_curKp2.Number = curKp;
        m_maxKp.Number = UserProfileManager.Ins.GetCoinMax(CoinDef.KP);
        m_maxKp2.Number = UserProfileManager.Ins.GetCoinMax(CoinDef.KP);
    }

    public void SetPP()
    {
        int curPp = UserProfileManager.Ins.GetCoin(CoinDef.PP);
        m_curPp.Number = curPp;
        m_curPp2.Number = curPp;
        m_maxPp.Number = UserProfileManager.Ins.GetCoinMax(CoinDef.PP);
        m_maxPp2.Number = UserProfileManager.Ins.GetCoinMax(CoinDef.PP);

        // Like SetAP, a full pool zeroes the timer, but only when the max is not negative.
        if (m_maxPp.Number >= 0 && m_curPp.Number >= m_maxPp.Number)
        {
            SetPPTime(0);
        }
    }

    public void SetPPTime(int a_second)
    {
        m_ppTime.TotalSecond = a_second;
    }

    public void SetFriend()
    {
        m_maxFriend.Number = Formula.MaxFriendByRank(UserProfileManager.Ins.Rank);
        // Only friends whose state equals ACCEPT count toward the shown total; the cap comes from
        // the current rank.
        m_curFriend.Number = FriendDataManager.Ins.GetFriends().FindAll((FriendPacket content)=>{
            return content.state == (int)FriendState.ACCEPT;
        }).Count;
    }

    public void SetNext()
    {
        // Each value is the gain at the next rank: the formula at Rank + 1 minus the formula at
        // Rank.
        m_nextTrain.Number = Formula.MaxTPByRank(UserProfileManager.Ins.Rank + 1) - Formula.MaxTPByRank(UserProfileManager.Ins.Rank);
        m_nextCost.Number = Formula.TeamCostByRank(UserProfileManager.Ins.Rank + 1) - Formula.TeamCostByRank(UserProfileManager.Ins.Rank);
        m_nextAP.Number = Formula.MaxAPByRank(UserProfileManager.Ins.Rank + 1) - Formula.MaxAPByRank(UserProfileManager.Ins.Rank);
        // The advance hint shows only one rank before ADVANCE_LEVEL, for example at rank 9 when it
        // is 10.
        m_nextAdvance.SetActive(UserProfileManager.Ins.Rank == Define.ADVANCE_LEVEL - 1);
    }

    public void SetCardCount()
    {
        m_cardCount.Number = CardManager.Ins.GetCards().Count;
    }

    /// <summary>
    /// 要求Server同步AP
    /// </summary>
    void SyncAP()
    {
        SyncAPRequest req = new SyncAPRequest();

        // The reply comes back through WebResponseDispatcher as SyncAPResponse and is handled by
        // HandleSyncAP.
        UnityWebRequest.Instance.Post(req, true);
    }
    public void HandleSyncAP(string jsonString)
    {
        SyncAPResponse response = JsonConverter.ToObject<SyncAPResponse>(jsonString);
        // Server time is synced before AP is forced from the response's ap and passedSecond
        // values.
        TempDataManager.Ins.SyncTime(response.time);
        UserProfileManager.Ins.ForceSetAP(response.ap, response.passedSecond);
        if (response.passedSecond == 0) // 如果沒有時間減少, 就直接把時間歸零
        {
            SetAPTime(0);
        }
    }

    // 當遊戲從背景回來時, 要重新同步時間
    void OnApplicationPause(bool a_paused)
    {
        // Acts only on resume, when a_paused is false, and only while AP is below its max.
        if (!a_paused)
        {
            if (UserProfileManager.Ins.GetCoin(CoinDef.AP) < UserProfileManager.Ins.GetCoinMax(CoinDef.AP))
            {
                SyncAP();
            }
        }
    }

    public void OnOpenSubInfo()
    {
        m_subInfo.SetActive(true);
    }

    public void OnCloseSubInfo()
    {
        m_subInfo.SetActive(false);
    }

    // 開啟重新命名
    public void OnOpenRename()
    {
        m_inputNim.label.text = UserProfileManager.Ins.Nickname;
        m_subInfo.SetActive(false);
        m_reNameInfo.SetActive(true);
    }

    // 隨機名字
    public void OnRandomName()
    {
        // Random.Range with ints excludes the upper bound, so each index runs from 0 to Count
        // minus 1; both halves are looked up by that index as a string key and joined, then
        // checked by JudgeNickname.
        m_inputNim.label.text = StringTableManager.Instance.GetString(TextCategory.RandomName_A, UnityEngine.Random.Range(0, StringTableManager.Instance.Count(TextCategory.RandomName_A)).ToString()) +
                          StringTableManager.Instance.GetString(TextCategory.RandomName_B, UnityEngine.Random.Range(0, StringTableManager.Instance.Count(TextCategory.RandomName_B)).ToString());

        JudgeNickname(m_inputNim.label.text);
    }

    // 確定重新命名
    public void OnRenameSure()
    {
        m_reNameInfo.SetActive(false);
        m_subInfo.SetActive(true);
        ChangeNickNameRequest req = new ChangeNickNameRequest();
        // The label text is sent as is; the local nickname changes only when HandleChangeNick gets
        // the response.
        req.newName = m_inputNim.label.text;
        UnityWebRequest.Instance.Post(req, true);
    }

    // 取消重新命名
    public void OnRenameCancel()
    {
        m_reNameInfo.SetActive(false);
        m_subInfo.SetActive(true);
    }

    // 判斷名字
    public void JudgeNickname(string a_str)
    {
        // Accepts 1 to 8 characters: an empty name or a 9-character one disables the confirm
        // button.
        if (a_str.Length > 8 || a_str.Length < 1)
        {
            m_reNameBtn.isEnabled = false;
        }
        else
        {
            m_reNameBtn.isEnabled = true;
        }
    }

    public void HandleChangeNick(string jsonString)
    {
        ChangeNickNameResponse response = JsonConverter.ToObject<ChangeNickNameResponse>(jsonString);
        // The name returned by the server is stored and saved, then every nickname label is
        // redrawn.
        UserProfileManager.Ins.Nickname = response.newName;
        UserProfileManager.Ins.Save();
        SetNickName();
    }

    public void OnChangeLeader()
    {
        m_subInfo.SetActive(false);
        // Puts the card bag in outer, single-pick mode; the click and cancel callbacks are
        // assigned with =, replacing any earlier handlers, and the bag is put back by
        // OnHandleChangeLeader or OnHandleChangeLeader2.
        m_cardBag.m_bOuter = true;
        m_cardBag.m_bOuterMulti = false;
        m_cardBag.mOuterClickEvent = this.OnHandleChangeLeader;
        m_cardBag.mOuterCanelEvent = this.OnHandleChangeLeader2;
        m_cardBag.OnEnterPanel(true);
        m_cardBag.m_cancelBtnObj.SetActive(true);
        m_cardBag.m_exitBtnObj.SetActive(false);
        m_cardBag.m_selfAniCallback.Execute();
    }

    public void OnHandleChangeLeader(CardPacket a_packet)
    {
        // Puts the card bag back in inner mode, then posts a UserCardRequest carrying the picked
        // card's id; HandleUserCard handles the reply.
        m_subInfo.SetActive(true);
        m_cardBag.m_bOuter = false;
        m_cardBag.m_cancelBtnObj.SetActive(false);
        m_cardBag.m_exitBtnObj.SetActive(true);
        m_cardBag.mOuterClickEvent -= this.OnHandleChangeLeader;
        m_selfAniCallback.Execute();

        UserCardRequest req = new UserCardRequest();
        req.ID = a_packet.id;
        UnityWebRequest.Instance.Post(req, true);
    }

    public void OnHandleChangeLeader2()
    {
        // Cancel path: the same restore as a pick, removing both callbacks and sending no request.
        m_subInfo.SetActive(true);
        m_cardBag.m_bOuter = false;
        m_cardBag.m_cancelBtnObj.SetActive(false);
        m_cardBag.m_exitBtnObj.SetActive(true);
        m_cardBag.mOuterClickEvent -= this.OnHandleChangeLeader;
        m_cardBag.mOuterCanelEvent -= this.OnHandleChangeLeader2;
        m_selfAniCallback.Execute();
    }

    public void HandleUserCard(string jsonString)
    {
        // Plays every effect in the list; the reply text is not read here.
        m_useCardEffect.ForEach((EffectPlayer content)=>{
            content.PlayEffect();
        });
    }
}
