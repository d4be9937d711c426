/*
 * Drives the stage-selection screen. It walks a tree of BigStageTemplate nodes, where each node's
 * stagelist holds child IDs, and shows the visible children of the current node in the single
 * reusable view. A breadcrumb stack of parent IDs supports going back. Choosing a leaf stage first
 * checks card, bag and weapon capacity and the AP and key costs. It then copies the breadcrumb
 * into BattleLogManager and requests a stranger list that opens the friend picker; Start reads
 * that breadcrumb back when the scene returns from battle. Short AP leads into a shop-coin
 * recovery flow, while sweeps, drop previews and item tooltips use server responses and detail
 * panels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StageManager : ReuseListBoard<StageView, BigStageTemplate>
{
    public MainUIAnimTrigger m_mainuitrigger;

    public FriendManager m_fm;

    // 關卡標題
    // 底下的標題也會隨關卡更換
    // 同時根據關卡類型讓標題啟用或不啟用
    public SetLabelString m_stageTitle;

    public GameObject m_titleBar;

    /// <summary>
    /// Shop coins charged per missing AP point in RecoverAP; for example, 6 missing AP at 5 coins
    /// each costs 30.
    /// </summary>
    public int m_coinPerAP;

    public BagManager m_bagManager;

    public GameObject m_itemDetail;

    public SetLabelString m_itemName;

    public SetLabelString m_itemComment;

    public BindAtlasLoader m_itemIcon;

    public SweepChoiceWindows m_sweepWindows;

    public SweepResult m_sweepResult;

    // Storehouse
    // 在BigStage跟LittleStage都會存取到的報告
    // 記錄所有Stage上面的數值
    private static StorageObject<ItemTemplate> m_itStore;

    private static StorageObject<LittleStageTemplate> m_lsStore;

    private static StorageObject<DropItemGroupTemplate> m_diStore;

    private static StorageObject<EnchantGroupTemplate> m_egStore;

    private static StorageObject<EnchantTemplate> m_etStore;

    /// <summary>
    /// Breadcrumb stack of parent BigStage IDs. The last element is where GoBack returns, and an
    /// empty stack makes GoBack leave for the main menu.
    /// </summary>
    private List<int> lastClickID = new List<int>();

    /// <summary>
    /// ID of the node whose children are on screen. After OnClick on a little stage it holds that
    /// little stage's ID.
    /// </summary>
    private int nowClickID = 0;

    public UIWarningMsg m_cardFullMsg;

    public UIWarningMsg m_itemFullMsg;

    public UIWarningMsg m_sweepSuccessMsg;

    public UIWarningMsg m_apNotEnough;

    public UIWarningMsg m_keyNotEnough;

    public UIWarningMsg m_weaponFullMsg;

    public UIWarningMsg m_recoverApMsg; 
        
    public UIWarningMsg m_recoverApNotEnoughMsg;

    public UIWarningMsg m_shopCoinNotEnough;

    public UIWarningMsg m_recoverSuccess;

    public UIWarningMsg m_recoverFailed;

    /// <summary>
    /// Set by LoadStrangerResponse; GoFriend opens the friend picker only once this is true.
    /// </summary>
    private bool strangerflag = false;

    private bool friendflag = false;

    private List<FriendPacket> fplist;

    private ItemTemplate APitem;

    /// <summary>
    /// AP cost of the stage that failed the AP check, kept for RecoverAP's shortfall calculation.
    /// </summary>
    private int ap;

    /// <summary>
    /// Stage ID that continueBattle retries after a successful AP recovery.
    /// </summary>
    private int reClickID;

    /// <summary>
    /// Missing AP computed in RecoverAP and sent by AcceptRecoverAP.
    /// </summary>
    private int difAP;
    private static StorageObject<BigStageTemplate> m_bsStore = null;
    /// <summary>
    /// Storages are fetched before any Load call because Load and the navigation methods read them.
    /// Every handler registered here is removed again in OnDestroy.
    /// </summary>
    void Start()
    {
        m_bsStore = DataManager.instance.GetStorage<BigStageTemplateStorage>();
        m_itStore = DataManager.instance.GetStorage<ItemTemplateStorage>();
		m_lsStore = DataManager.instance.GetStorage<LittleStageTemplateStorage>();
		m_diStore = DataManager.instance.GetStorage<DropItemGroupTemplateStorage>();
        m_egStore = DataManager.instance.GetStorage<EnchantGroupTemplateStorage>();
        m_etStore = DataManager.instance.GetStorage<EnchantTemplateStorage>();


		WebResponseDispatcher.Register( "LoadStrangerResponse", this.LoadStrangerResponse );
        WebResponseDispatcher.Register("StageSweepResponse", this.SweepResponse);
        WebResponseDispatcher.Register("RecoverAPResponse", this.RecoverAPResponse);

        EventDelegate.Add(UserProfileManager.Ins.onChangeAP, this.ReLoad);

        fplist = new List<FriendPacket>();

        // Init runs before ReuseViews[0] is used, since the view's events are hooked right after
        // it.
        Init();
        // 只需要讀取BigStage
        Views[0].SetActive(true);
        this.ReuseViews[0].mOpenStageEvent += this.OnClick;
        this.ReuseViews[0].mSweepEvent += this.OnSweep;
        this.ReuseViews[0].mOnClickRewardEvent += this.OnClickReward;


        // 若是看戰況則執行
        if (IntervalCamera.Instance.lastStageName == "BattleResult" || IntervalCamera.Instance.lastStageName == "Battle")
        {
            // Returning from these two battle IDs only re-enables the interval camera and skips
            // restoring stage navigation.
            if (BattleLogManager.Ins.BattleID == 5 || BattleLogManager.Ins.BattleID == 6)
            {
                IntervalCamera.Instance.SetEnable(false, true);
                return;
            }

            #region LoadBattle
            // Restores the breadcrumb and current node that OnClick saved into BattleLogManager
            // before the battle.
            lastClickID.Clear();

            foreach(int i in BattleLogManager.Ins.lastClickID)
            {
                lastClickID.Add(i);
            }

            this.nowClickID = BattleLogManager.Ins.nowClickID;

            BigStageTemplate bgt = m_bsStore.GetAt(nowClickID);

            // When the battle was a first clear of the last child of a main-stage node, the view
            // steps up one level by popping the breadcrumb.
            if (BattleLogManager.Ins.newFlag
                && IntervalCamera.Instance.lastStageName == "BattleResult"
                && bgt.open_way.style == StageStyle.MAINSTAGE
                && bgt.stagelist[bgt.stagelist.Count - 1] == BattleLogManager.Ins.BattleID)
            {
                int tempID = lastClickID[lastClickID.Count - 1];
                BigStageTemplate t = m_bsStore.GetAt(tempID);

                lastClickID.Remove(tempID);
                this.nowClickID = tempID;
                bgt = t;
            }

            // Pops parents until one passes CanShow, falling back to root node 0 when the stack
            // runs out. Example: stack [0, 12] with the current node hidden tries 12, then 0 if 12
            // is hidden too.
            while (bgt.CanShow() == false)
            {
                if (lastClickID.Count == 0)
                {
                    bgt = m_bsStore.GetAt(0);
                    break;
                }

                int tempID = lastClickID[lastClickID.Count - 1];
                BigStageTemplate t = m_bsStore.GetAt(tempID);

                lastClickID.Remove(tempID);
                this.nowClickID = tempID;
                bgt = t;
            }

            // A node with an empty title sprite name hides the title bar; any other node shows its
            // own name.
            if ( bgt.m_stageTitle.SpriteName == string.Empty ) 
            {
                m_titleBar.SetActive(false);
            }
            else
            {
                m_titleBar.SetActive(true); 
                m_stageTitle.SetUp((DesName)bgt.m_stageName);
            }
            Load(bgt);

            m_mainuitrigger.OpenStage();
            // The camera is re-enabled three seconds later through DelayIntervalCamera, after
            // OpenStage has started.
            this.Invoke("DelayIntervalCamera", 3.0f);
            #endregion
        }
        else
        {
            // Normal entry starts at root node 0. The camera's second argument depends on whether
            // the NormalOrder newbie mask is set.
            IntervalCamera.Instance.SetEnable(false, NewbieDataManager.Ins.GetNewbieMask(NewbieMaskType.NormalOrder) > 0);
            Load(m_bsStore.GetAt(0));
            nowClickID = 0;
        }
    }

    public override void OnDestroy()
    {
		WebResponseDispatcher.UnRegister( "LoadStrangerResponse", this.LoadStrangerResponse );
        WebResponseDispatcher.UnRegister("StageSweepResponse", this.SweepResponse);
        WebResponseDispatcher.UnRegister("RecoverAPResponse", this.RecoverAPResponse);
        EventDelegate.Remove(UserProfileManager.Ins.onChangeAP, this.ReLoad);
        base.OnDestroy();
    }

    /// <summary>
    /// Is delay Interval camera
    /// </summary>
    public void DelayIntervalCamera()
    {
        IntervalCamera.Instance.SetEnable(false, true);
    }

    /// <summary>
    /// Removes itself from GateDataManager's onQueryGate before reloading the current node, so it
    /// reacts to a single query.
    /// </summary>
    public void LoadbySync()
    {
        EventDelegate.Remove(GateDataManager.Ins.onQueryGate, this.LoadbySync);
        Load(m_bsStore.GetAt(nowClickID));
    }

    /// <summary>
    /// Each entry point resets navigation to a fixed root: node 0 here, 1 for OnEnterActivityStage
    /// and 3 for OnEnterNewActivityStage. GoBack treats these same three IDs as roots and hides the
    /// title bar for them.
    /// </summary>
    public void OnEnter()
    {
        // 清空紀錄
        lastClickID.Clear();
        nowClickID = 0;

        Load(m_bsStore.GetAt(0));

        m_titleBar.SetActive(false);
    }

    public void OnEnterActivityStage()
    {
        // 清空紀錄
        lastClickID.Clear();
        nowClickID = 1;

        Load(m_bsStore.GetAt(1));

        m_titleBar.SetActive(false);
    }

    public void OnEnterNewActivityStage()
    {
        // 清空紀錄
        lastClickID.Clear();
        nowClickID = 3;

        Load(m_bsStore.GetAt(3));

        m_titleBar.SetActive(false);
    }

    /// <summary>
    /// Builds the view list from head.stagelist, dropping IDs with no template or whose CanShow is
    /// false. The result is reversed before Apply: stagelist [5, 6, 7] with 6 hidden gives [7, 5].
    /// The view is disabled before Apply and re-enabled after it, and reLoadFlag is passed through
    /// as the view's reLoad.
    /// </summary>
    void Load(BigStageTemplate head, bool reLoadFlag = false)
    {
        ReuseViews[0].OnDisable();

        // 選出需要的

        List<BigStageTemplate> temp = new List<BigStageTemplate>();

        for (int i = 0; i < head.stagelist.Count; i++)
        {
            BigStageTemplate a = m_bsStore.GetAt(head.stagelist[i]);
            if (a != null && a.CanShow())
            {
                temp.Add( a );
            }
        }
        temp.Reverse();

        ReuseViews[0].reLoad = reLoadFlag;
        ReuseViews[0].Apply(temp);
        ReuseViews[0].OnEnable();
    }

    /// <summary>
    /// Runs on every AP change and redraws the current node with reLoad set, so AP-dependent
    /// display is rebuilt.
    /// </summary>
    private void ReLoad()
    {
        if (nowClickID >= 0)
        {
            Load(m_bsStore.GetAt(nowClickID), true);
        }
    }

    /// <summary>
    /// A BigStage child moves one level down and pushes the current node onto the breadcrumb. A
    /// LittleStage child must pass, in order, the card, bag and weapon capacity checks, then the AP
    /// check, then the key check; each failure shows a warning and stops.
    /// </summary>
    public void OnClick(int a_templateId)
    {
        BigStageTemplate bgt = m_bsStore.GetAt(a_templateId);
        if (bgt.sub_stage == StageType.BigStage)
        {
            lastClickID.Add(nowClickID);
            nowClickID = a_templateId;
            Load(m_bsStore.GetAt(a_templateId));

            m_titleBar.SetActive(true);
            m_stageTitle.SetUp((DesName)bgt.m_stageName);
        }
        else
        {
            if (CardManager.Ins.IsOverCardSize() )
            {
                WarningSystem.Instance.ShowWarningMessage(m_cardFullMsg);
                return;
            }
            if (ItemManager.Ins.IsOverBagSize() )
            {
                WarningSystem.Instance.ShowWarningMessage(m_itemFullMsg);
                return;
            }
            if (WeaponManager.Ins.IsOverWeaponSize())
            {
                WarningSystem.Instance.ShowWarningMessage(m_weaponFullMsg);
                return;
            }

            this.lst = m_lsStore.GetAt(a_templateId);
            // On an AP shortfall the stage is remembered for continueBattle. Recovery items are
            // item templates of type COIN with value 3. If the bag holds a non-zero count of any
            // of them, the player chooses between the bag and shop-coin recovery; otherwise
            // recovery is offered directly.
            if (UserProfileManager.Ins.GetCoin(CoinDef.AP) < lst.ap)
            {
                this.reClickID = a_templateId;
                ap = lst.ap;
                var recoverItemList = m_itStore.GetAll().FindAll(x => x.m_itemType == ItemType.COIN && x.value == 3);
                var pc = ItemManager.Ins.GetItems().FindAll(x => recoverItemList.Exists(y => y.ID == x.template) && x.count != 0);
                if (pc.Count != 0)
                    WarningSystem.Instance.ShowWarningMessageYesNo(m_apNotEnough, GoToBag, RecoverAPInvoke);
                else
                    this.RecoverAP();
                return;                
            }

            if (UserProfileManager.Ins.GetCoin(CoinDef.KP) < lst.key)
            {
                WarningSystem.Instance.ShowWarningMessage(m_keyNotEnough);
                return;
            }

            // The breadcrumb and current node are copied into BattleLogManager so Start can
            // rebuild navigation after the battle. CustomAP is set to -1 before each battle.
            BattleLogManager.Ins.lastClickID.Clear();

            foreach(int i in lastClickID)
            {
                BattleLogManager.Ins.lastClickID.Add(i);
            }

            BattleLogManager.Ins.BattleID = a_templateId;

            BattleLogManager.Ins.nowClickID = nowClickID;

            BattleLogManager.Ins.CustomAP = -1;

            // newFlag is true when this stage's ID is above the template of the last cleared main
            // stage; Start uses it to detect a first clear.
            BattleLogManager.Ins.newFlag = (GateDataManager.Ins.GetClearMainStage().m_template < a_templateId);

            // The little stage becomes the current node, and LoadStranger starts the friend-picker
            // request.
            lastClickID.Add(nowClickID);
            nowClickID = a_templateId;
            this.LoadStranger();
        }

    }

    /// <summary>
    /// The window's maximum count is the whole number of runs the player can afford: 25 AP at 10
    /// per run allows 2. AP cost takes precedence, a key cost is used only when AP cost is 0, and
    /// with neither cost no window opens. SweepCost is raised to at least 1.
    /// </summary>
    public void OnSweep(int a_templateId)
    {
        if (CardManager.Ins.IsOverCardSize())
        {
            WarningSystem.Instance.ShowWarningMessage(m_cardFullMsg);
            return;
        }
        if (ItemManager.Ins.IsOverBagSize())
        {
            WarningSystem.Instance.ShowWarningMessage(m_itemFullMsg);
            return;
        }

        BattleLogManager.Ins.BattleID = a_templateId;

        BigStageTemplate bgt = m_bsStore.GetAt(a_templateId);

        this.lst = m_lsStore.GetAt(a_templateId);

        if (lst.ap > 0)
        {
            m_sweepWindows.Apply(bgt, TempDataManager.Ins.m_sweep_refresh_count, UserProfileManager.Ins.GetCoin(CoinDef.AP) / lst.ap
                , lst.ap, true, Mathf.Max(1, lst.SweepCost), this.OnSweepSure, null);
        }
        else if (lst.key > 0)
        {
            m_sweepWindows.Apply(bgt, TempDataManager.Ins.m_sweep_refresh_count, UserProfileManager.Ins.GetCoin(CoinDef.KP) / lst.key
                , lst.key, false, Mathf.Max(1, lst.SweepCost), this.OnSweepSure, null);
        }
    }

    /// <summary>
    /// Does nothing for a zero or negative count. Otherwise it snapshots the current state via
    /// SaveOldInfo before posting; the reply arrives in SweepResponse.
    /// </summary>
    public void OnSweepSure()
    {
        if (m_sweepWindows.m_count <= 0)
        {
            return;
        }

        m_sweepResult.SaveOldInfo();

        StageSweepRequest request = new StageSweepRequest();
        request.stageid = BattleLogManager.Ins.BattleID;
        request.count = m_sweepWindows.m_count;
        request.bUseItem = m_sweepWindows.m_bUseItem;
        UnityWebRequest.Instance.Post<StageSweepRequest>(request);
    }

    /// <summary>
    /// Failed responses are ignored; only a successful one opens and fills the result panel.
    /// </summary>
    public void SweepResponse(string jsonText)
    {
        var response = JsonConverter.ToObject<StageSweepResponse>(jsonText);
        if (response.Success)
        {
            m_sweepResult.gameObject.SetActive(true);
            m_sweepResult.Apply(response);
        }
    }

    /// <summary>
    /// Shows the loading state and requests an interstitial ad. OpenAdReturn or OpenAdFail clears
    /// the loading state, and only a finished ad posts the sweep ad-return event.
    /// </summary>
    public void OpenAd()
    {
        m_sweepResult.AdLoading(true);
        m_sweepResult.CloseAd();
        GoogleMobileAdsManager.Ins.StartInterstitial(OpenAdReturn, OpenAdFail);
    }

    public void OpenAdReturn()
    {
        m_sweepResult.AdLoading(false);
        ADReturnRequest adrequest = new ADReturnRequest();
        adrequest.type = ADReturnEvent.MANUAL_FINISH_SWEEP_GAME;
        UnityWebRequest.Instance.Post<ADReturnRequest>(adrequest);
    }

    public void OpenAdFail()
    {
        m_sweepResult.AdLoading(false);
    }

    /// <summary>
    /// Pops the last breadcrumb entry and loads that node. Example: stack [0, 12] goes to 12, shows
    /// its title, and leaves [0].
    /// </summary>
    public void GoBack()
    {
        Debug.Log("OnClickGoBack");

        // 直接回主頁
        if (lastClickID.Count == 0)
        {
            m_mainuitrigger.BackToMainMenu();
        }
        // 回上一頁
        else
        {
            int backID = lastClickID[lastClickID.Count - 1];

            BigStageTemplate bst = m_bsStore.GetAt(backID);

            if ( backID == 0 || backID == 1 || backID == 3 )
            {
                m_titleBar.SetActive(false);
            }
            else
            {
                m_titleBar.SetActive(true); 
                m_stageTitle.SetUp((DesName)bst.m_stageName);
            }

            lastClickID.Remove(backID);
            nowClickID = backID;

            Load(bst);
        }
    }

    #region 當關卡不可進時的處理函式

    /// <summary>
    /// Clears both flags before posting, so GoFriend does nothing until the new stranger list
    /// arrives.
    /// </summary>
    public void LoadStranger()
    {
        this.strangerflag = false;
        this.friendflag = false;

        LoadStrangerRequest request = new LoadStrangerRequest();
        UnityWebRequest.Instance.Post<LoadStrangerRequest>(request);
    }

    public void LoadStrangerResponse(string jsonText)
    {
        LoadStrangerResponse response = JsonConverter.ToObject<LoadStrangerResponse>(jsonText);
        this.strangerflag = true;
        this.fplist = response.list;
        this.GoFriend();
    }

    /// <summary>
    /// Opens the friend picker with the stranger list and switches the main UI to it. SetFriendFlag
    /// also calls this, but the check uses only strangerflag.
    /// </summary>
    public void GoFriend()
    {
        if (this.strangerflag)
        {
            this.m_fm.OpenForBattle(this.fplist);
            m_mainuitrigger.OpenFriend();
        }
    }

    public void SetFriendFlag()
    {
        this.friendflag = true;
        this.GoFriend();
    }

    public void GoToBag()
    {
        m_mainuitrigger.OpenBag();
        m_bagManager.OnEnter();
    }

    /// <summary>
    /// Price is difAP times m_coinPerAP. Example: a stage costing 10 AP with 4 AP held gives difAP
    /// 6, which at 5 coins per AP costs 30. Both dialogs format ap, difAP and the price into their
    /// text. Yes on the affordable dialog calls AcceptRecoverAP; Yes on the other shows the
    /// not-enough warning.
    /// </summary>
    public void RecoverAP()
    {
        this.difAP = ap - UserProfileManager.Ins.GetCoin(CoinDef.AP);
        int requireShop = difAP * this.m_coinPerAP;
        if (UserProfileManager.Ins.GetCoin(CoinDef.SHOP) < requireShop)
        {
            WarningSystem.Instance.ShowWarningMessageYesNo
                (
                m_recoverApNotEnoughMsg.title.Name,
                string.Format(m_recoverApNotEnoughMsg.content.Name, ap, difAP, requireShop),
                null,
                RecoverAPNotEnoughInvoke,
                null
                );
        }
        else
        {
            WarningSystem.Instance.ShowWarningMessageYesNo
                (
                m_recoverApMsg.title.Name,
                string.Format(m_recoverApMsg.content.Name, ap, difAP, requireShop),
                null,
                AcceptRecoverAP,
                null
                );
        }
        
    }

    /// <summary>
    /// These wrappers use Unity's Invoke to show the next dialog 0.1 seconds later, after the
    /// current callback has returned.
    /// </summary>
    public void RecoverAPInvoke()
    {
        this.Invoke("RecoverAP", 0.1f);
    }

    public void RecoverAPNotEnoughInvoke()
    {
        this.Invoke("RecoverAPNotEnough", 0.1f);
    }

    public void RecoverAPSuccessResponse()
    {
        WarningSystem.Instance.ShowWarningMessage(m_recoverSuccess, continueBattle);
    }

    public void RecoverAPFailedResponse()
    {
        WarningSystem.Instance.ShowWarningMessage(m_recoverFailed);
    }

    public void RecoverAPNotEnough()
    {
        WarningSystem.Instance.ShowWarningMessage(m_shopCoinNotEnough);
    }

    public void AcceptRecoverAP()
    {
        BattleRecoverAPRequest request = new BattleRecoverAPRequest();
        request.difAP = difAP;
        UnityWebRequest.Instance.Post(request);
    }

    /// <summary>
    /// Success and failure messages are also deferred by 0.1 seconds. Confirming the success
    /// message retries OnClick with reClickID.
    /// </summary>
    public void RecoverAPResponse(string jsonText)
    {
        BattleRecoverResponse response = JsonConverter.ToObject<BattleRecoverResponse>( jsonText );
        if (response.success)
        {
            this.Invoke("RecoverAPSuccessResponse", 0.1f); 
        }
        else
        {
            this.Invoke("RecoverAPFailedResponse", 0.1f);
        }
    }

    public void continueBattle()
    {
        this.OnClick(this.reClickID);
    }
    #endregion

    /// <summary>
    /// Only ITEM and ENCHANT drops open the detail panel; other drop types are ignored.
    /// </summary>
    public void OnHold( int a_id, DropType type )
    {
        if (type == DropType.ITEM)
        {
            LoadItem(a_id);
        }
        else if (type == DropType.ENCHANT)
        {
            LoadStone(a_id);
        }
    }

    /// <summary>
    /// Item tooltips take the name and comment from the template's Desc, while LoadStone takes
    /// icon, name and comment from the enchant template's m_describe.
    /// </summary>
    public void LoadItem( int a_id )
    {
        ItemTemplate itemTemplate = m_itStore.GetAt(a_id);

        m_itemDetail.SetActive(true);
        m_itemIcon.LoadedBindAtlas(itemTemplate.m_describe);
        m_itemName.SetUp((DesName)itemTemplate.Desc);
        m_itemComment.SetUp(itemTemplate.Desc.m_category, itemTemplate.Desc.m_commentStrTag);
    }

    public void LoadStone( int a_id )
    {
        EnchantTemplate enchantTemplate = m_etStore.GetAt(a_id);

        m_itemDetail.SetActive(true);
        m_itemIcon.LoadedBindAtlas(enchantTemplate.m_describe);
        m_itemName.SetUp((DesName)enchantTemplate.m_describe);
        m_itemComment.SetUp(enchantTemplate.m_describe.m_category, enchantTemplate.m_describe.m_commentStrTag);
    }


    public void OnHoldFinished()
    {
        m_itemDetail.SetActive(false);
    }

    /// <summary>
    /// Collects the distinct item IDs and enchant stone IDs across the stage's drop groups. An
    /// enchant drop points to an enchant group whose stone_id list is expanded. Both lists are
    /// sorted, items are placed before stones, and the remaining icons are hidden.
    /// </summary>
    public void OnClickReward( int a_id )
    {
        m_dropItemDetail.SetActive(true);
        int k = 0;
        List<int> itemList = new List<int>();
        List<int> stoneList = new List<int>();

        this.lst = m_lsStore.GetAt(a_id);
        foreach( var a in lst.drop_group )
        {
            dropItemTemplate = m_diStore.GetAt(a.m_id);
            foreach (Drop t in dropItemTemplate.m_item)
            {
                if (t.drop_type == DropType.ENCHANT)
                {
                    var eTemp = m_egStore.GetAt(t.drop_id);
                    foreach (int m in eTemp.stone_id)
                    {
                        if (!stoneList.Exists(x => x == m))
                        {
                            stoneList.Add(m);
                        }
                    }
                }
                else if (t.drop_type == DropType.ITEM)
                {
                    if (!itemList.Exists(x => x == t.drop_id))
                    {
                        itemList.Add(t.drop_id);
                    }
                }
            }
        }
        itemList.Sort();
        stoneList.Sort();
        Debug.Log(itemList.Count);
        // Row index at five icons per row: 7 icons give (7-1)/5 = 1, and 0 icons give -1/5, which
        // C# truncates to 0. loc[row].x sets the panel's local Y and loc[row].y the background
        // height.
        int DropIndex = (itemList.Count + stoneList.Count - 1) / 5;    //算行數
        m_dropItemDetail.transform.localPosition = new Vector3(m_dropItemDetail.transform.position.x, loc[DropIndex].x, m_dropItemDetail.transform.position.z);
        BG.height = (int)loc[DropIndex].y;
        
        foreach (int i in itemList)
        {
            m_icon[k].ApplyItem(i);
            m_icon[k].gameObject.SetActive(true);
            // k is clamped to the last icon so the indexing never runs past m_icon.
            k = Mathf.Min(k + 1, m_icon.Count - 1);
            
        }

        foreach (int i in stoneList)
        {
            m_icon[k].ApplyStone(i);
            m_icon[k].gameObject.SetActive(true);
            k = Mathf.Min(k + 1, m_icon.Count - 1);
        }

        for (int i = k; i < m_icon.Count; i++)
        {
            m_icon[i].gameObject.SetActive(false);
        }
    }

    public void OnCloseDetail()
    {
        m_dropItemDetail.gameObject.SetActive(false);
    }

    public List<StageRewardUnit> m_icon;
    public GameObject m_dropItemDetail;
    public UISprite BG;
    public List<Vector2> loc;
    DropItemGroupTemplate dropItemTemplate;
    LittleStageTemplate lst;

    private static Predicate<ItemTemplate> yn;

}
