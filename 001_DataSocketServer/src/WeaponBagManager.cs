/*
 * Runs a Unity weapon-bag screen. It has a reusable list of the player's weapons, used for
 * browsing, for ticking weapons to sell and for buying more bag space. It also has cut, enchant,
 * evolve and strong panels, and the enchant, evolve and strong panels act on the weapon held in
 * m_weapon. Start subscribes to manager events and WebResponseDispatcher replies, loads the
 * template storages and then starts each panel; OnDestroy removes those hooks. User actions build
 * a request and post it through UnityWebRequest. The matching response handler shows a message,
 * and refreshed data arrives through WeaponManager's onQueryWeapon, which redraws the list and
 * runs any callbacks that an action added before posting. m_applyfrom switches the list between
 * normal browsing and picking an evolve partner.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ReuseViews[0] is the list view this class feeds with Weapon data. Expand and Sell override
/// members of ReuseListBoard.
/// </summary>
public class WeaponBagManager : ReuseListBoard<WeaponView, Weapon> 
{
    /// <summary>
    /// Count of weapons ticked for sale. It turns red when the count equals
    /// Define.MAX_MULTI_SELECT.
    /// </summary>
    public SpriteNumberEx m_curSellNumber;
    /// <summary>
    /// Bag capacity: Define.WEAPON_SIZE_DEFAULT plus the purchased
    /// UserProfileManager.Ins.WeaponSize. It is tinted red when m_curweaponSize is larger.
    /// </summary>
    public SpriteNumberEx m_weaponSize;
    /// <summary>
    /// Number of weapons currently held, taken from m_weapons.Count in CurBagSize.
    /// </summary>
    public SpriteNumberEx m_curweaponSize;
    /// <summary>
    /// Running sum of SellPrice over m_curSellList. OnSellToggle adds to it and subtracts from it,
    /// and the reset paths set it to zero.
    /// </summary>
    public SpriteNumberEx m_curSellPrice;

    public UIButton m_sellBtn;
    public GameObject m_sell;
    public GameObject m_closeSellBtn;
    public UIButton m_closeToMainBtn;

    public WeaponDetailManager m_weapondetailmanager;
    /// <summary>
    /// Switches between panels (OpenMainBtn, OpenEvolve, OpenStrong, OpenStone, OpenWeapon,
    /// OpenCut). Its onQueryMainBtn event refreshes the evolve and enchant buttons through
    /// CheckEvolveBtn.
    /// </summary>
    public WeaponAnimatorTrigger m_trigger;

    public BindAtlasLoader m_weaponIcon;
    /// <summary>
    /// Evolve preview pair. loadpreweapon fills this one from the current weapon and loadposweapon
    /// fills the other from EvolveTest's result.
    /// </summary>
    public preposweapon m_preweapon;
    public preposweapon m_posweapon;

    public UIButton m_evolveBtn;
    /// <summary>
    /// Shown by UpdateMapTip when the weapon count has grown since the previous list refresh.
    /// </summary>
    public GameObject m_mapTip;

    public UIButton m_enchantBtn;

    /// <summary>
    /// Ids of weapons ticked for sale. OnSellToggle checks Contains before adding, so an id appears
    /// at most once.
    /// </summary>
    private List<int> m_curSellList = new List<int>();
    /// <summary>
    /// The selected weapon that the detail, enchant, evolve and strong panels work on. It is set by
    /// clickWeapon in normal mode and re-fetched by id in ReLoad.
    /// </summary>
    private Weapon m_weapon;
    /// <summary>
    /// Last full list taken from WeaponManager. Its count drives CurBagSize in both list modes.
    /// </summary>
    List<Weapon> m_weapons = new List<Weapon>();
    /// <summary>
    /// The storages are static, so every instance shares them. Start fills them and OnDestroy or
    /// EvolveDestroy sets them back to null.
    /// </summary>
    static StorageObject<WeaponTemplate> m_wts;
    static StorageObject<ItemTemplate> m_itemStore;
    private ApplyFrom m_applyfrom;
    /// <summary>
    /// Weapon count seen at the previous UpdateMapTip call. Start seeds it with the current count
    /// so the first refresh does not light the tip.
    /// </summary>
    private int m_cacheWeaponCount;

    /////Weapon Cut///////
    #region WeaponCut
    public GameObject m_wpItemPrefab;
    /// <summary>
    /// Parent of the cut items that ApplyEquip spawns. Its horizontal scroll bar is reset to the
    /// start after each rebuild.
    /// </summary>
    public UIScrollView m_wpView;

    public GameObject m_iron;
    public SpriteNumberEx m_count;

    public UIWarningMsg m_checkCutMsg;
    public GameObject m_noWeaponInCut;
    public GameObject m_cutWeaponBar;

    public BindAtlasLoader m_ironIcon;
    public SpriteNumberEx m_ironCount;
    public BindAtlasLoader m_sharkStoneIcon;
    public SpriteNumberEx m_sharkStoneCount;

    public UIWarningMsg m_cutFinishedNoStone;
    public UIWarningMsg m_cutFinishedHaveStone;

    public UIButton m_doCutBtn;
    public SpriteNumberEx m_curCutNumber;

    public EventDelegate m_goBackWeaponCut;

    /// <summary>
    /// Ids chosen for cutting. OnWeaponClick caps the list at 10 entries, and the same list object
    /// is handed to the cut request.
    /// </summary>
    private List<int> m_curCutlist = new List<int>();
    /// <summary>
    /// Cut items spawned by ApplyEquip. They are destroyed and the list cleared at the start of
    /// every rebuild.
    /// </summary>
    private List<WeaponCutItem> m_showlist = new List<WeaponCutItem>();
    #endregion

    #region Weapon Enchantment
    public GameObject m_noWeapon;

    public List<GameObject> m_enchantNumInMain;
    public GameObject m_weaponUsedInMainBtn;
    public GameObject m_enchantHeadInMain;

    public EventDelegate m_goBackWeaponBag;
    public EventDelegate m_goBackWeaponMain;
    public UIWarningMsg m_expendSuccessMsg;
    public UIWarningMsg m_expendWeaponLimitMsg;
    public UIWarningMsg m_sellCheckMsg;
    #endregion

    #region weaponEnchant
    public BindAtlasLoader m_imageInEnchant;
    public GameObject m_weaponUsedInEnchant;

    public SpriteNumberEx m_moneyCostEnchant;
    public TweenColor m_moneyCostEnchantColor;
    public UILabel m_moneyCostEnchantLabel;
    public TweenColor m_moneyCostEnchantSpriteColor;

    /// <summary>
    /// Slot units indexed by slot position. LoadWeaponSlot shows the first m_slot.Count of them and
    /// hides the rest up to index 2.
    /// </summary>
    public List<SlotUnit> m_slotList;
    /// <summary>
    /// One frame per slot count: index 0 for a one-slot weapon, 1 for two slots, 2 for three.
    /// </summary>
    public List<GameObject> m_slotFrame;
    public GameObject m_enPrefab;
    public List<UILabel> m_enchanteffect;

    public UIWarningMsg m_checkEnchantMsg;
    public UIWarningMsg m_enchantMoneyNotEnough;
    public UIWarningMsg m_notClickSlot;

    public EnchantStoneBoardManager m_enchantBoardManager;
    public BindAtlasLoader m_speciseInEnchant;
    public SetLabelString m_weaponNameInEnchant;
    public GameObject m_notSelectSlot;
    public UILabel m_selectSlotvalue;
    public UIButton m_encahntImageButton;

    public EventDelegate m_goBackEnchant;

    /// <summary>
    /// Effects indexed by slot. WeaponEnchantResponse plays the one at nowSlot.
    /// </summary>
    public List<EffectPlayer> m_enchantPlayEffect;
    #endregion

    #region weaponEvolve
    /// <summary>
    /// Evolve cells. Indices 0 to 3 show the required materials and index 4 shows the chosen
    /// partner weapon.
    /// </summary>
    public List<GameObject> m_evolveitems;
    public SpriteNumberEx m_evolvemoney;
    public UIWarningMsg m_checkEvolveMsg;
    public UIWarningMsg m_evolveMoneyNotEnough;

    public GameObject m_weaponObject;
    public UIButton m_closeToEvolve;

    /// <summary>
    /// Partner chosen while the list is in evolve mode. It is only displayed as an icon in
    /// ShowEvolveDetail and is cleared by ClearWeaponEat.
    /// </summary>
    private Weapon m_weaponEat;
    static StorageObject<EvolveItemTemplate> m_eitemStore;
    #endregion

    #region StrongStone
    /// <summary>
    /// Ten icon cells. ShowStrongStone fills one per chosen stone unit and blanks the rest.
    /// </summary>
    public List<BindAtlasLoader> m_strongitem;
    public SpriteNumberEx m_costmoney;
    public TweenColor m_costMoneyColor;
    public UILabel m_costMoneyLabel;
    public TweenColor m_costMoneySpriteColor;

    public TweenColor m_expPosBarColor;
    public SpriteNumberEx m_sharkLevelBefore;
    public SpriteNumberEx m_sharkLevelAfter;
    public SpriteNumberEx m_atkBefore;
    public SpriteNumberEx m_atkAfter;
    public SpriteNumberEx m_sharkTime;
    public UILabel m_sharkTimeLabel;

    public UIWarningMsg m_checkStrongMsg;
    public UIWarningMsg m_strongMoneyNotEnough;
    public UIWarningMsg m_strongFullMsg;
    public UIWarningMsg m_strongFinished;
    public UIWarningMsg m_strongStoneNotEnough;
    public UIWarningMsg m_strongStoneClickFull;

    public UIButton m_strongBtn;
    public GameObject m_sharkFull;
    public GameObject m_shark;
    public UISprite m_preMaxLevel;
    public UISprite m_posMaxLevel;
    public UISlider m_expBar;
    public UISlider m_expPosBar;
    public GameObject m_overflow;
    public SpriteNumberEx m_overflowExp;

    public GameObject m_poeFullInSelect;
    public SpriteNumberEx m_preLevelInSelect;
    public SpriteNumberEx m_posLevelInSelect;
    public SpriteNumberEx m_totalStoneInSelect;
    public SpriteNumberEx m_costMoneyInSelect;
    public SpriteNumberEx m_totalSelectInSelect;
 
    /// <summary>
    /// One entry per DataManager.Config.StrongStoneTemplate id, carrying how many of that stone are
    /// chosen.
    /// </summary>
    public List<StrongStone> m_stronglist = new List<StrongStone>();
    /// <summary>
    /// Special stones are sent whole in the strong request and drawn with the generic stone icon.
    /// </summary>
    public List<StrongStone> m_specialstone = new List<StrongStone>();

    public BindAtlasLoader m_weaponImageInStrong;
    public GameObject m_weaponUsedInStrong;

    public List<BindAtlasLoader> m_strongStoneSprite;
    /// <summary>
    /// Owned amount per stone, at the same index as StrongStoneTemplate. AddStone compares it with
    /// the chosen amount in m_strongStoneItemList.
    /// </summary>
    public List<SpriteNumberEx> m_strongStoneNumberList;
    /// <summary>
    /// Chosen amount per stone, at the same index as StrongStoneTemplate. SetSelectStrongStone
    /// copies these numbers into m_stronglist.
    /// </summary>
    public List<SpriteNumberEx> m_strongStoneItemList;
    public List<GameObject> m_coverOnStrongStone;
    public List<SetLabelString> m_strongStoneName;
    public List<SetLabelString> m_strongStoneDesc;

    public List<GameObject> m_enchantNumInStrong;
    public GameObject m_enchantHeadInStrong;

    public EventDelegate m_goBackStrong;

    public List<EffectPlayer> m_strongEffect;

    /// <summary>
    /// Totals of the current stone selection: units chosen, shark time added and coin cost.
    /// AddStone, MinusStone, ClearStoneNumber and ShowStrongStoneDetail keep them in step.
    /// </summary>
    private int totalClickStone = 0;
    private int totalClickShark = 0;
    private int totalClickCost = 0;
    /// <summary>
    /// Projected shark time minus the star limit, so it is negative or zero when the projection
    /// stays under the cap. CountSharkDetail and LoadWeaponInStrong write it, and ShowSharkTime
    /// reads it.
    /// </summary>
    private int overflowExp = 0;

    #endregion

    static StorageObject<EnchantTemplate> m_ets = null;
    /// <summary>
    /// The storages are loaded before the panel start calls below, because CutStart and StrongStart
    /// read m_itemStore right away and EvolveStart needs m_eitemStore later. Init comes first so
    /// that Views exists.
    /// </summary>
    void Start () 
    {
        Init();

        //default tab
        Views[0].SetActive(true);
        //watch data update
        EventDelegate.Add(WeaponManager.Ins.onQueryWeapon, OnQueryWeapon);
        EventDelegate.Add(UserProfileManager.Ins.onSyncParam, UpdateBagSize);
        EventDelegate.Add(m_trigger.onQueryMainBtn, CheckEvolveBtn);
        // OnQueryWeapon and ReLoad both listen to the same refresh, so a refresh redraws the list
        // and also re-fetches the selected weapon.
        EventDelegate.Add(WeaponManager.Ins.onQueryWeapon, ReLoad);
		//register networks
		WebResponseDispatcher.Register("ExpandWeaponSizeResponse", HandleBagSizeResponse);
        WebResponseDispatcher.Register("SellWeaponResponse", HandleSellWeaponResponse);
        WebResponseDispatcher.Register("WeaponRegisterResponse", WeaponRegisterResponse);
        //build storage
        m_ets = DataManager.instance.GetStorage<EnchantTemplateStorage>();
        m_wts = DataManager.instance.GetStorage<WeaponTemplateStorage>();
        m_itemStore = DataManager.instance.GetStorage<ItemTemplateStorage>();


        // These assignments replace the lists made by the field initializers with fresh empty
        // ones.
        m_curSellList = new List<int>();
        m_weapons = new List<Weapon>();

        //start
        UpdateBagSize();
        // Seeding the cached count here keeps UpdateMapTip from showing the tip during the first
        // refresh that SetApplyFromNormal triggers.
        m_cacheWeaponCount = WeaponManager.Ins.GetWeaponList(true).Count;
        // This first call also attaches the list view's event handlers, since OnQueryWeapon adds
        // them in normal mode.
        SetApplyFromNormal();

        EvolveStart();
        CutStart();
        StrongStart();
        EnchantStart();
	}
    /// <summary>
    /// Undoes the subscriptions from Start and from the panel start methods, then clears the static
    /// storages and a few references before the base cleanup runs.
    /// </summary>
    public override void OnDestroy()
    {
        EventDelegate.Remove(WeaponManager.Ins.onQueryWeapon, OnQueryWeapon);
        EventDelegate.Remove(UserProfileManager.Ins.onSyncParam, UpdateBagSize);
        EventDelegate.Remove(m_trigger.onQueryMainBtn, CheckEvolveBtn);
        EventDelegate.Remove(WeaponManager.Ins.onQueryWeapon, ReLoad);
        WebResponseDispatcher.UnRegister("ExpandWeaponSizeResponse", HandleBagSizeResponse);
        WebResponseDispatcher.UnRegister("SellWeaponResponse", HandleSellWeaponResponse);
        WebResponseDispatcher.UnRegister("WeaponStrongResponse", WeaponStrongResponse);
        WebResponseDispatcher.UnRegister("WeaponRegisterResponse", WeaponRegisterResponse);

        m_ets = null;
        m_wts = null;
        m_mapTip = null;
        m_expendWeaponLimitMsg = null;

        // These handlers were attached by OnQueryWeapon while in normal mode.
        ReuseViews[0].mSellEvent -= OnSellToggle;
        ReuseViews[0].mResetSellEvent -= OnResetSell;


        EvolveDestroy();
        CutDestroy();
        StrongDestroy();
        EnchantDestroy();
        base.OnDestroy();
    }
	public void OnEnter()
	{
	}


    #region Weapon
    /// <summary>
    /// Rebuilds what the list shows according to m_applyfrom, then refreshes the empty-list marker,
    /// bag count, map tip and sort order, and clears ticks in the view.
    /// </summary>
    private void OnQueryWeapon()
    {
        // In normal mode this is replaced by m_weapons itself, so the same list object is passed
        // on rather than a copy.
        List<Weapon> copyweapon = new List<Weapon>();

        if (m_applyfrom == ApplyFrom.Normal)
        {
            m_weapons = WeaponManager.Ins.GetWeaponList(true);
            copyweapon = m_weapons;
            // Each handler is attached only while its event is null, so repeated refreshes do not
            // stack duplicate subscriptions.
            if (ReuseViews[0].mSellEvent == null)
            {
                ReuseViews[0].mSellEvent += OnSellToggle;
            }
            if (ReuseViews[0].mResetSellEvent == null)
            {
                ReuseViews[0].mResetSellEvent += OnResetSell;
            }
            if (ReuseViews[0].mOpenWeaponEvent == null)
            {
                ReuseViews[0].mOpenWeaponEvent += clickWeapon;
            }
            if (ReuseViews[0].mHoldEvent == null)
            {
                ReuseViews[0].mHoldEvent += OnBtnHold;
            }
        }
        else if (m_applyfrom == ApplyFrom.Evolve)
        {
            // Evolve mode needs m_weapon to be set, because the filter reads its fields.
            m_weapons = WeaponManager.Ins.GetWeaponList(true);
            copyweapon.Clear();

            foreach (Weapon weapon in m_weapons)
            {
                // A partner must be a different weapon with the same m_evolvetime and at least as
                // much m_sharktime. For example, if the selection has evolvetime 1 and sharktime
                // 5, a weapon with (1, 7) is listed, while (1, 3) and (2, 9) are not.
                if (m_weapon != weapon && m_weapon.m_evolvetime == weapon.m_evolvetime && m_weapon.m_sharktime <= weapon.m_sharktime)
                {
                    copyweapon.Add(weapon);
                }
            }

            if (ReuseViews[0].mOpenWeaponEvent == null)
            {
                ReuseViews[0].mOpenWeaponEvent += clickWeapon;
            }
        }

        // Shows the no-weapon marker when the filtered list is empty, including evolve mode with
        // no matching partner.
        if (copyweapon.Count == 0)
        {
            m_noWeapon.SetActive(true);
        }
        else
        {
            m_noWeapon.SetActive(false);
        }

        ReuseViews[0].Apply(copyweapon);
        ReuseViews[0].OnEnable();
        // CurBagSize counts m_weapons, so in evolve mode it still shows the full bag count rather
        // than the filtered one.
        CurBagSize(); 
        UpdateMapTip();

        UpdateSortArrow();
        // m_curSortIndex comes from the base board, and the current sort is applied again after
        // the data changes.
        ReuseViews[0].Sort(m_curSortIndex, false);

		ReuseViews[0].ClearToggle();
    }
    /// <summary>
    /// Checks run in order: the bag is at maximum size, then shop coin covers EXPAND_SIZE_COST.
    /// Only after both pass does a yes/no dialog offer ExpandSure.
    /// </summary>
    public override void Expand()
    {
        if (WeaponManager.Ins.IsMaxWeaponSize())
        {
            WarningSystem.Instance.ShowWarningMessage(m_expendWeaponLimitMsg, null);
            return;
        }

        if (!UserProfileManager.Ins.IsCoinEnough(CoinDef.SHOP, Define.EXPAND_SIZE_COST))
        {
            WarningSystem.Instance.ShowWarningMessage(TextCategory.SystemMsg, "CHARGE_CHECK_Title", TextCategory.SystemMsg, "NOT_ENOUGH");
            return;
        }
        WarningSystem.Instance.ShowWarningMessageYesNo(
                                    TextCategory.SystemMsg, "WEAPON_EXPAND_CHECK_TITLE",
                                    string.Format(StringTableManager.Instance.GetString(TextCategory.SystemMsg,"WEAPON_EXPAND_CHECK"), 
                                        Define.EXPAND_SIZE_COST.ToString()),
                                    TextCategory.SystemMsg, null, ExpandSure);
    }

    /// <summary>
    /// Posts an expand request with no fields set. The reply is handled by HandleBagSizeResponse.
    /// </summary>
    public void ExpandSure()
    {
        ExpandWeaponSizeRequest newbag = new ExpandWeaponSizeRequest();
        UnityWebRequest.Instance.Post<ExpandWeaponSizeRequest>(newbag);
    }

    /// <summary>
    /// On success, shows the capacity currently displayed in m_weaponSize. An unsuccessful reply
    /// shows nothing.
    /// </summary>
    public void HandleBagSizeResponse(string jsonString)
    {
        var response = JsonConverter.ToObject<ExpandWeaponSizeResponse>(jsonString);

        if (response.success)
        {
			WarningSystem.Instance.ShowWarningMessage(
				m_expendSuccessMsg.title.Name,
				string.Format(m_expendSuccessMsg.content.Name, m_weaponSize.Number)
			);
        }
    }

    /// <summary>
    /// Capacity is the default plus the purchased extra. With a default of 50 and 10 bought, it
    /// shows 60 and turns red once m_curweaponSize reaches 61.
    /// </summary>
    public void UpdateBagSize()
    {
        m_weaponSize.Number = Define.WEAPON_SIZE_DEFAULT + UserProfileManager.Ins.WeaponSize;
        m_weaponSize.Color = (m_curweaponSize.Number > m_weaponSize.Number) ? Color.red : Color.white;
    }
    public void CurBagSize()
    {
        m_curweaponSize.Number = m_weapons.Count;
        m_weaponSize.Color = (m_curweaponSize.Number > m_weaponSize.Number) ? Color.red : Color.white;
    }
    /// <summary>
    /// Adds or removes one id and adjusts the price total by that weapon's SellPrice. A repeated
    /// tick or untick of the same id changes nothing. Reaching MAX_MULTI_SELECT only turns the
    /// counter red here.
    /// </summary>
    public void OnSellToggle(int a_id, bool a_bToggle)
    {
        if (a_bToggle == true)
        {
            if (!m_curSellList.Contains(a_id))
            {
                m_curSellList.Add(a_id);
                m_curSellPrice.Number += WeaponManager.Ins.GetWeapon(a_id).SellPrice;
            }

        }
        else
        {
            if (m_curSellList.Contains(a_id))
            {
                m_curSellList.Remove(a_id);
                m_curSellPrice.Number -= WeaponManager.Ins.GetWeapon(a_id).SellPrice;
            }
        }

        // The sell button is enabled only while at least one weapon is ticked.
        m_sellBtn.isEnabled = m_curSellList.Count > 0;
        m_curSellNumber.Number = m_curSellList.Count;

        if(m_curSellList.Count == Define.MAX_MULTI_SELECT)
        {
            m_curSellNumber.Color = Color.red;
        }
        else
        {
            m_curSellNumber.Color = Color.white;
        }
    }
    /// <summary>
    /// Clears every piece of sell state: the ids, the button, the sell panel, both counters and the
    /// ticks in the view.
    /// </summary>
    public void OnResetSell()
    {
        m_curSellList.Clear();
        m_sellBtn.isEnabled = false;
        m_sell.SetActive(false);
        m_curSellNumber.Number = 0;
        m_curSellPrice.Number = 0;
        ReuseViews[0].ClearToggle();
    }
    /// <summary>
    /// Asks for confirmation with the count in the message, and DoSell runs on yes.
    /// </summary>
    public void OnSell()
    {
        WarningSystem.Instance.ShowWarningMessageYesNo(
                                    m_sellCheckMsg.title.Name, 
                                    string.Format(m_sellCheckMsg.content.Name, m_curSellList.Count.ToString()), 
                                    TextCategory.SystemMsg, null, DoSell);  
    }
    /// <summary>
    /// Sends every ticked id in one request. The verify field is the ticked count as a string
    /// passed through SecretEncrypt.Encrypt, so three ids give Encrypt("3").
    /// </summary>
    private void DoSell()
    {
        Debug.Log("Sell Count: " + m_curSellList.Count);
        var sell_request = new SellWeaponRequest();
        foreach(int temp in m_curSellList)
        {
            sell_request.list.Add(temp);
        }

        sell_request.verify = SecretEncrypt.Encrypt(m_curSellList.Count.ToString());

        UnityWebRequest.Instance.Post<SellWeaponRequest>(sell_request);
    }

    /// <summary>
    /// The Sell override opens the cut panel and rebuilds its weapon list rather than selling
    /// directly.
    /// </summary>
    public override void Sell()
    {
        m_trigger.OpenCut();
        ApplyEquip();
    }
    /// <summary>
    /// A positive money value shows the amount earned. Zero or less shows an out-of-sync error.
    /// </summary>
    public void HandleSellWeaponResponse(string jsonString)
    {
        var response = JsonConverter.ToObject<SellWeaponResponse>(jsonString);

        if (response.money > 0)
        {
            WarningSystem.Instance.ShowWarningMessage(
                TextCategory.SystemMsg, 
                "WEAPON_SELL_MONEY_TITLE",
                string.Format(StringTableManager.Instance.GetString(TextCategory.SystemMsg, "WEAPON_SELL_MONEY"), response.money));
        }
        else
        {
          WarningSystem.Instance.ShowWarningMessage(TextCategory.SystemMsg, "ERROR", TextCategory.SystemMsg, "NOT_SYNC");
        }
  
            // The ids and both counters are cleared whatever the result. Clearing ticks in the
            // view is left to OnQueryWeapon when onQueryWeapon fires.
            m_curSellList.Clear();
            m_curSellNumber.Number = 0;
            m_curSellPrice.Number = 0;
    }
    /// <summary>
    /// In normal mode the clicked weapon becomes the selection and the main action buttons open. In
    /// evolve mode it becomes the partner and the evolve panel reopens.
    /// </summary>
    public void clickWeapon(int id)
    {
        if (m_applyfrom == ApplyFrom.Normal)
        {
            m_weapon = WeaponManager.Ins.GetWeapon(id);
            m_weapondetailmanager.loadDetail(m_weapon);
            LoadWeaponImageInMainBtn();
            m_trigger.OpenMainBtn();
            m_closeToMainBtn.gameObject.SetActive(false);
        }
        else if (m_applyfrom == ApplyFrom.Evolve)
        {
            m_weaponEat = WeaponManager.Ins.GetWeapon(id);
            m_trigger.OpenEvolve();
        }
    }
    /// <summary>
    /// A long press shows the weapon's detail with a close target that returns to the bag.
    /// </summary>
    public void OnBtnHold(int id)
    {
        m_weapondetailmanager.loadDetail(WeaponManager.Ins.GetWeapon(id));
        m_weapondetailmanager.SetCloseTo(m_goBackWeaponBag);
        m_trigger.OpenWeapon();
    }
    /// <summary>
    /// Re-fetches the selection by id on each weapon refresh so m_weapon and the main button image
    /// follow WeaponManager's current data.
    /// </summary>
    public void ReLoad()
    {
        if (m_weapon != null)
        {
            m_weapon = WeaponManager.Ins.GetWeapon(m_weapon.m_id);
            LoadWeaponImageInMainBtn();
        }
    }
    public void OpenDetail()
    {
        m_weapondetailmanager.loadDetail(m_weapon);
        m_trigger.OpenWeapon();
    }

    public void loadpreweapon(Weapon preweapon)
    {
        m_preweapon.m_image.LoadedBindAtlas(preweapon.Desc);
        // Param[1] of HalfAbility is the number displayed as attack in the evolve preview.
        m_preweapon.m_attack.Number = preweapon.HalfAbility.Param[1];
    }
    public void loadposweapon(Weapon posweapon)
    {
        m_posweapon.m_image.LoadedBindAtlas(posweapon.Desc);
        m_posweapon.m_attack.Number = posweapon.HalfAbility.Param[1];
    }

    /// <summary>
    /// Posts a register request. The reply's version is handed to WeaponManager.HandleVerSync.
    /// </summary>
    public void CreateNewWeapon()
    {
        var request = new WeaponRegisterRequest();
        UnityWebRequest.Instance.Post<WeaponRegisterRequest>(request);
    }

    public void WeaponRegisterResponse(string jsonText)
    {
        var response = JsonConverter.ToObject<WeaponRegisterResponse>(jsonText);
        WeaponManager.Ins.HandleVerSync(response.ver);
    }

    /// <summary>
    /// Returns the list to browsing. It clears every tab's view state, shows the sort, sell and
    /// expand controls again, then redraws and resets the sale selection.
    /// </summary>
    public void SetApplyFromNormal()
    {
        m_applyfrom = ApplyFrom.Normal;
        m_mapTip.SetActive(false);
        for (int i = 0; i < TagCount; ++i)
        {
            ReuseViews[i].ClearState();
        }
        showtopbtn();
        OnQueryWeapon();
        OnResetSell();
    }

    /// <summary>
    /// Runs when the main button panel reports a query. It does nothing until a weapon has been
    /// selected.
    /// </summary>
    public void CheckEvolveBtn()
    {
        if (m_weapon != null)
        {
            m_evolveBtn.isEnabled = m_weapon.CanEvolve();
            m_enchantBtn.isEnabled = m_weapon.CanEnchant();
        }
    }

    /// <summary>
    /// Lights the tip when the count has grown since the previous call, then stores the new count.
    /// For example, with 20 cached and 21 now, the tip shows and 21 is stored; the next call with
    /// 21 hides it.
    /// </summary>
    private void UpdateMapTip()
    {
        m_mapTip.SetActive(m_cacheWeaponCount < WeaponManager.Ins.GetWeaponList(true).Count);
        m_cacheWeaponCount = WeaponManager.Ins.GetWeaponList(true).Count;
    }

    private void LoadWeaponImageInMainBtn()
    {
        m_weaponIcon.LoadedBindAtlas(m_weapon.Desc);
        m_weapon.ShowWeaponEnchantNum(m_enchantNumInMain,m_enchantHeadInMain);

        // Any m_usecard other than -1 shows the in-use marker. The same check appears in the
        // enchant and strong panels.
        if (m_weapon.m_usecard != -1)
        {
            m_weaponUsedInMainBtn.SetActive(true);
        }
        else
        {
            m_weaponUsedInMainBtn.SetActive(false);
        }
    }

    public void OpenCloseToMainBtn()
    {
        m_closeToMainBtn.gameObject.SetActive(true);
    }

    #endregion

    #region WeaponCut
    /// <summary>
    /// Registers the cut reply and loads the iron and stone icons. This needs m_itemStore, so it
    /// must run after Start loads the storages.
    /// </summary>
    void CutStart()
    {
        WebResponseDispatcher.Register("WeaponCutResponse", WeaponCutResponse);
        m_ironIcon.LoadedBindAtlas(UICommon.GetIconDes(CoinDef.Iron));
        m_sharkStoneIcon.LoadedBindAtlas(m_itemStore.GetAt(DataManager.Config.CutStrongStone).Desc);
    }
    void CutDestroy()
    {
        WebResponseDispatcher.UnRegister("WeaponCutResponse", WeaponCutResponse);
    }
    /// <summary>
    /// Rebuilds the cut panel from scratch. It destroys old items, clears the selection and totals,
    /// then spawns one item per weapon from GetWeaponList(false).
    /// </summary>
    public void ApplyEquip()
    {
        for (int i = 0; i < m_showlist.Count; ++i)
        {
            Destroy(m_showlist[i].gameObject);
        }
        m_showlist.Clear();

        m_curCutlist.Clear();
        m_curCutNumber.Number = m_curCutlist.Count;
        m_curCutNumber.Color = Color.white;
        m_doCutBtn.isEnabled = false;
        UpdateItem();

        int CountInCut = 0;
        if (WeaponManager.Ins.GetWeaponList(false).Count==0)
        {
            m_noWeaponInCut.SetActive(true);
            m_cutWeaponBar.SetActive(false);
        }
        else
        {
            m_noWeaponInCut.SetActive(false);
            m_cutWeaponBar.SetActive(true);
        }

        foreach (var weapon in WeaponManager.Ins.GetWeaponList(false))
        {
            GameObject wpObj = Instantiate(m_wpItemPrefab) as GameObject;
            wpObj.transform.parent = m_wpView.transform;

            wpObj.transform.localRotation = Quaternion.identity;
            wpObj.transform.localScale = Vector3.one;
            // Items are laid out 110 units apart starting at x = -200, so the first three sit at
            // -200, -90 and 20.
            wpObj.transform.localPosition = Vector3.right * (-200 + 110 * CountInCut);
            CountInCut++;

            var script = wpObj.GetComponent<WeaponCutItem>();
            script.Apply(weapon);

            // The parameters read the item's id and self members when the click fires, so
            // OnWeaponClick receives that item's id and the item itself. Renaming those members or
            // these method names breaks the binding without a compile error.
            EventDelegate evdeClick = new EventDelegate(this,"OnWeaponClick");
            EventDelegate.Parameter parameterTemp1 = new EventDelegate.Parameter(script, "id");
            EventDelegate.Parameter parameterTemp2 = new EventDelegate.Parameter(script, "self");
            evdeClick.parameters.SetValue(parameterTemp1, 0);
            evdeClick.parameters.SetValue(parameterTemp2, 1);
            EventDelegate.Add(script.m_click.onClick, evdeClick);
            EventDelegate evdeHold = new EventDelegate(this, "OnWeaponHold");
            EventDelegate.Parameter parameterTemp3 = new EventDelegate.Parameter(script, "id");
            evdeHold.parameters.SetValue(parameterTemp3, 0);
            EventDelegate.Add(script.m_click.onHold, evdeHold);
            m_showlist.Add(script);
        }

        m_wpView.horizontalScrollBar.value = 0f;
    }
    /// <summary>
    /// Toggles one weapon in the cut selection. A new pick beyond 10 is ignored silently, and the
    /// counter turns red at 10.
    /// </summary>
    public void OnWeaponClick(int a_id, WeaponCutItem a_wpc)
    {
        if (m_curCutlist.Exists(x => x == a_id))
        {
            m_curCutlist.Remove(a_id);
            UpdateItem(a_id, false);
            if (m_curCutlist.Count == 0)
            {
                m_doCutBtn.isEnabled = false;
            }
            a_wpc.m_useObj.SetActive(false);
        }
        else
        {
            if (m_curCutlist.Count < 10)
            {
                m_curCutlist.Add(a_id);
                UpdateItem(a_id, true);
                m_doCutBtn.isEnabled = true;
                a_wpc.m_useObj.SetActive(true);
            }
        }

        m_curCutNumber.Number = m_curCutlist.Count;
        if (m_curCutNumber.Number >= 10)
        {
            m_curCutNumber.Color = Color.red;
        }
        else
        {
            m_curCutNumber.Color = Color.white;
        }
    }
    public void OnWeaponHold(int a_id)
    {
        m_weapondetailmanager.loadDetail(WeaponManager.Ins.GetWeapon(a_id));
        m_weapondetailmanager.SetCloseTo(m_goBackWeaponCut);
        m_trigger.OpenWeapon();
    }
    /// <summary>
    /// Called with no id, it zeroes both totals. Otherwise it adds or subtracts one weapon's yield:
    /// iron is CutIronCount[Star - 1], which needs Star of at least 1.
    /// </summary>
    public void UpdateItem(int a_id = -1, bool way = true)
    {
        if (a_id == -1)
        {
            m_ironCount.Number = 0;
            m_sharkStoneCount.Number = 0;
            return;
        }

        Weapon wp = WeaponManager.Ins.GetWeapon(a_id);
        ItemTemplate itemParam = m_itemStore.GetAt(DataManager.Config.CutStrongStone);
        if (way)
        {
            m_ironCount.Number += DataManager.Config.CutIronCount[wp.Star-1];
            // The cast applies to the product before the integer division, and the result
            // truncates for each weapon. For example, sharktime 30 with CutDecrease 0.5 and item
            // value 5 gives (int)15 / 5 = 3.
            m_sharkStoneCount.Number += (int)(wp.m_sharktime * DataManager.Config.CutDecrease)/itemParam.value;
        }
        else
        {
            m_ironCount.Number -= DataManager.Config.CutIronCount[wp.Star - 1];
            m_sharkStoneCount.Number -= (int)(wp.m_sharktime * DataManager.Config.CutDecrease) /itemParam.value;
        }
    }

    /// <summary>
    /// The confirmation runs DoCutInvoke, which calls DoCut by name after 0.1 seconds. Renaming
    /// DoCut silently stops the cut.
    /// </summary>
    public void CheckCut()
    {
        WarningSystem.Instance.ShowWarningMessageYesNo(m_checkCutMsg, DoCutInvoke);
    }
    void DoCutInvoke()
    {
        Invoke("DoCut", 0.1f);
    }
    void DoCut()
    {
        CutWeapon();
    }
    private void CutWeapon()
    {
        var request = new WeaponCutRequest();
        // The request holds the m_curCutlist object itself rather than a copy.
        request.weaponidlist = m_curCutlist;
        request.verify = SecretEncrypt.Encrypt(m_curCutlist.Count.ToString());
        UnityWebRequest.Instance.Post<WeaponCutRequest>(request);
    }

    /// <summary>
    /// A stone count of zero picks the iron-only message, and otherwise both counts are formatted
    /// in. ApplyEquip then rebuilds the panel with no selection.
    /// </summary>
    public void WeaponCutResponse(string jsonText)
    {
        var response = JsonConverter.ToObject<WeaponCutResponse>(jsonText);

        if (response.stoneCount == 0)
        {
            WarningSystem.Instance.ShowWarningMessage(
                m_cutFinishedNoStone.title.m_category, m_cutFinishedNoStone.title.m_nameStrTag,
                string.Format(StringTableManager.Instance.GetString(m_cutFinishedNoStone.content.m_category, m_cutFinishedNoStone.content.m_nameStrTag), 
                response.ironCount.ToString())); 
        }
        else
        {
            WarningSystem.Instance.ShowWarningMessage(
                m_cutFinishedHaveStone.title.m_category, m_cutFinishedHaveStone.title.m_nameStrTag,
                string.Format(StringTableManager.Instance.GetString(m_cutFinishedHaveStone.content.m_category, m_cutFinishedHaveStone.content.m_nameStrTag),
                response.ironCount.ToString(), response.stoneCount.ToString()));   
        }

        ApplyEquip();
    }
    #endregion

    #region EnchantStone
    /// <summary>
    /// Registers the enchant reply, links the weapon image to its button and starts with no slot
    /// selected.
    /// </summary>
    void EnchantStart()
    {
        WebResponseDispatcher.Register("WeaponEnchantResponse", WeaponEnchantResponse);
        m_imageInEnchant.SetButton(m_encahntImageButton);

        Initial();
        m_notSelectSlot.SetActive(true);
    }
    void EnchantDestroy()
    {
        WebResponseDispatcher.UnRegister("WeaponEnchantResponse", WeaponEnchantResponse);
    }

    /// <summary>
    /// Fills the enchant panel for m_weapon. A slot_id length outside 1 to 3 leaves the frames as
    /// they were.
    /// </summary>
    public void ShowWeaponInEnchant()
    {
        Initial();
        m_notSelectSlot.SetActive(true);
        m_imageInEnchant.LoadedBindAtlas(m_weapon.Desc);
        m_speciseInEnchant.LoadedBindAtlas(m_weapon.RaceSprite);
        m_weaponNameInEnchant.SetUp(m_weapon.Name);

        if (m_weapon.m_usecard != -1)
        {
            m_weaponUsedInEnchant.SetActive(true);
        }
        else
        {
            m_weaponUsedInEnchant.SetActive(false);
        }

        switch (m_weapon.slot_id.Length)
        {
            case 1:
                m_slotFrame[0].SetActive(true);
                m_slotFrame[1].SetActive(false);
                m_slotFrame[2].SetActive(false);
                break;
            case 2:
                m_slotFrame[0].SetActive(false);
                m_slotFrame[1].SetActive(true);
                m_slotFrame[2].SetActive(false);
                break;
            case 3:
                m_slotFrame[0].SetActive(false);
                m_slotFrame[1].SetActive(false);
                m_slotFrame[2].SetActive(true);
                break;
            default:
                break;
        }

        LoadWeaponSlot();
    }

    /// <summary>
    /// Removes itself from onQueryWeapon first, so the subscription that Enchant adds runs once per
    /// request. It then resets the cost display and redraws every slot.
    /// </summary>
    private void LoadWeaponSlot()
    {
        EventDelegate.Remove(WeaponManager.Ins.onQueryWeapon, LoadWeaponSlot);

        m_moneyCostEnchant.Number = 0;
        m_moneyCostEnchantColor.enabled = false;
        m_moneyCostEnchantLabel.color = Color.white;
        m_moneyCostEnchant.Color = Color.white;
        m_moneyCostEnchantSpriteColor.enabled = false;

        WeaponTemplate weaponTps = m_wts.GetAt(m_weapon.m_template);
        // Expects m_weapon.slot_id and m_slotList to have at least as many entries as the template
        // has slots.
        for (int i = 0; i < weaponTps.m_slot.Count; i++)
        {
            m_slotList[i].gameObject.SetActive(true);
            // A slot id of -1 is an empty slot. A filled slot looks up its stone and that stone's
            // template to draw it.
            if (m_weapon.slot_id[i] != -1)
            {
                var estemp = EnchantStoneManager.Ins.GetEnchantStone(m_weapon.slot_id[i]);
                var des = m_ets.GetAt(estemp.m_template);

                m_slotList[i].UpdateSlotEncahnt(des);
            }
            else
            {
                m_slotList[i].CoverSlot(true);
            }
        }

        // Unless m_sharktime equals the star's LimitSharkTime, the last template slot gets
        // CoverSlot(false). This comes after the loop, so it overrides that slot's earlier call.
        if (m_weapon.m_sharktime != DataManager.Config.LimitSharkTime[weaponTps.m_Star - 1])
        {
            m_slotList[weaponTps.m_slot.Count - 1].CoverSlot(false);
        }

        foreach (SlotUnit slot in m_slotList)
        {
            slot.m_use.gameObject.SetActive(false);
        }

        // Hides the slot units past the template's count, up to the three that exist.
        for (int i = weaponTps.m_slot.Count; i < 3; i++)
        {
            m_slotList[i].gameObject.SetActive(false);
        }

        // Reloads the stone board unfiltered on its first tab, then clears any slot selection.
        m_enchantBoardManager.OnQueryStone(EnchantType.NONE);
        m_enchantBoardManager.Tab("0");

        Initial();
    }

    /// <summary>
    /// A nowSlot of -1 means no slot is selected, and CheckEnchant refuses to continue in that
    /// state.
    /// </summary>
    private void Initial()
    {
        nowSlot = -1;
        m_selectSlotvalue.text = string.Empty;
    }

    /// <summary>
    /// Warns when no slot is picked. Otherwise it confirms and calls doEnchant by name after 0.1
    /// seconds.
    /// </summary>
    public void CheckEnchant()
    {
        if (nowSlot == -1)
        {
            WarningSystem.Instance.ShowWarningMessage(m_notClickSlot, null);
            return;
        }
        WarningSystem.Instance.ShowWarningMessageYesNo(m_checkEnchantMsg, doEnchantInvoke);
    }
    void doEnchantInvoke()
    {
        Invoke("doEnchant", 0.1f);
    }
    void doEnchant()
    {
        // Checks game coin against the cost shown for the selected slot.
        if (!UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, m_moneyCostEnchant.Number))
        {
            WarningSystem.Instance.ShowWarningMessage(m_enchantMoneyNotEnough, null);
            return;
        }
        Enchant();
    }

    private void Enchant()
    {
        var request = new WeaponEnchantRequest();
        // The slot reload is hooked before posting so the next weapon refresh redraws the slots.
        // nowClickStone is set from outside this class.
        EventDelegate.Add(WeaponManager.Ins.onQueryWeapon, LoadWeaponSlot);
        request.weaponid = m_weapon.m_id;
        request.slotid = nowSlot;
        request.enchantid = nowClickStone;

        UnityWebRequest.Instance.Post<WeaponEnchantRequest>(request);
    }

    /// <summary>
    /// Relies on nowSlot still holding the slot that was sent. ClickSlot on that slot then toggles
    /// its marker, so if the marker was shown the selection clears through Initial.
    /// </summary>
    public void WeaponEnchantResponse(string jsonText)
    {
        var response = JsonConverter.ToObject<WeaponEnchantResponse>(jsonText);
        m_enchantPlayEffect[nowSlot].PlayEffect();
        ClickSlot(m_slotList[nowSlot]);
    }

    /// <summary>
    /// Selects a slot and shows its marker while hiding the others. Clicking the already marked
    /// slot hides its marker and clears the selection, which sets nowSlot back to -1 before the
    /// cost lookup.
    /// </summary>
    public void ClickSlot(SlotUnit slot)
    {
        nowSlot = slot.m_id;
        foreach (SlotUnit target in m_slotList)
        {
            if (target == slot)
            {
                if (!target.m_use.gameObject.activeSelf)
                {
                    target.m_use.gameObject.SetActive(true);
                }
                else
                {
                    target.m_use.gameObject.SetActive(false);
                    Initial();
                }
            }
            else
            {
                target.m_use.gameObject.SetActive(false);
            }
        }

        // The cost is EnchantCost for nowSlot. When coin is short, the colour tweens are enabled;
        // otherwise they stop and the label and number are set to white.
        m_moneyCostEnchant.Number = m_weapon.EnchantCost(nowSlot);
        if (!UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, m_moneyCostEnchant.Number))
        {
            m_moneyCostEnchantColor.enabled = true;
            m_moneyCostEnchantSpriteColor.enabled = true;
        }
        else
        {
            m_moneyCostEnchantSpriteColor.enabled = false;
            m_moneyCostEnchantColor.enabled = false;
            m_moneyCostEnchantLabel.color = Color.white;
            m_moneyCostEnchant.Color = Color.white;
        }

        if (nowSlot == -1)
        {
            m_selectSlotvalue.text = string.Empty;
            m_notSelectSlot.SetActive(true);
        }
        else
        {
            // An empty slot id or an unknown stone gives a null stone, and the detail label is
            // left blank.
            var nowStone = EnchantStoneManager.Ins.GetEnchantStone(m_weapon.slot_id[nowSlot]);
            if (nowStone != null)
            {
                m_selectSlotvalue.text = nowStone.ShowAll;
            }
            else
            {
                m_selectSlotvalue.text = string.Empty;
            }

            m_notSelectSlot.SetActive(false);
        }
    }

    public void HoldSlot(int id)
    {
    }
    #endregion

    #region WeaponEvolve
    List<EnchantStone> m_nowStone = null;
    /// <summary>
    /// Slot index chosen in the enchant panel, with -1 meaning none. It is shared by ClickSlot,
    /// Enchant and the enchant reply.
    /// </summary>
    private int nowSlot = -1;
    [HideInInspector]
    public int nowClickStone;

    /// <summary>
    /// Registers the evolve reply and loads the evolve material templates.
    /// </summary>
    void EvolveStart()
    {
        WebResponseDispatcher.Register("WeaponEvolveResponse", WeaponEvolveResponse);
        m_eitemStore = DataManager.instance.GetStorage<EvolveItemTemplateStorage>();
    }
    /// <summary>
    /// Unregisters the reply, clears both item storages and drops the cell references.
    /// </summary>
    void EvolveDestroy()
    {
        WebResponseDispatcher.UnRegister("WeaponEvolveResponse", WeaponEvolveResponse);

        m_itemStore = null;
        m_eitemStore = null;

        for (int i = 0; i < m_evolveitems.Count; ++i)
        {
            m_evolveitems[i] = null;
        }
    }

    /// <summary>
    /// Looks up the evolve requirements by m_weapon.Star and hides the four material cells. It then
    /// fills one cell per required item, so item_list must have at most four entries.
    /// </summary>
    public void ShowEvolveDetail()
    {
        var npETp = m_eitemStore.GetAt(m_weapon.Star);
        for (int i = 0; i < 4; ++i)
        {
            m_evolveitems[i].SetActive(false);
        }

        for (int i = 0; i < npETp.item_list.Count; ++i)
        {
            ItemTemplate temp = m_itemStore.GetAt(npETp.item_list[i]);
            var bl = m_evolveitems[i].GetComponent<BindAtlasLoader>();
            bl.LoadedBindAtlas(temp.Desc.m_atlas, temp.Desc.m_sprite);
            m_evolveitems[i].SetActive(true);

            var snlist = m_evolveitems[i].GetComponentsInChildren<SpriteNumberEx>(true);
            foreach(var num in snlist)
            {
                // Children named "Have" get the owned amount and every other number child gets the
                // required amount, so renaming that child swaps what it shows.
                if (num.gameObject.name == "Have")
                {
                    num.Number = ItemManager.Ins.GetItemAmount(npETp.item_list[i]);
                }
                else
                {
                    num.Number = npETp.item_number[i];
                }
            }

            // The money line is set inside the loop for each material, and it turns red when game
            // coin is short.
            m_evolvemoney.Number = npETp.m_money;
            if (!UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, npETp.m_money))
            {
                m_evolvemoney.Color = Color.red;
            }
            else
            {
                m_evolvemoney.Color = Color.white;
            }
         }

        var eat = m_evolveitems[4].GetComponent<BindAtlasLoader>();
        // The partner icon is loaded only when a partner has been chosen.
        if (m_weaponEat != null)
        {
            eat.LoadedBindAtlas(m_weaponEat.Desc);
        }

        loadpreweapon(m_weapon);
        Weapon posw = EvolveTest();
        loadposweapon(posw);
    }

    /// <summary>
    /// Builds a preview from a fresh Weapon with only m_template copied, its m_evolvetime
    /// incremented and m_sharktime set to 0. Only its Desc and HalfAbility are read afterwards.
    /// </summary>
    public Weapon EvolveTest()
    {
        Weapon posw = new Weapon();
        posw.m_template = m_weapon.m_template;
        posw.m_evolvetime++;
        posw.m_sharktime = 0;
        return posw;
    }

    public void check_evolve()
    {
        WarningSystem.Instance.ShowWarningMessageYesNo(m_checkEvolveMsg, doevolve);
    }

    /// <summary>
    /// Any CanEvolve failure, whether no weapon, too few materials or too little coin, shows the
    /// money message.
    /// </summary>
    void doevolve()
    {
        if (CanEvolve())
            EvolveWeapon();
        else
            WarningSystem.Instance.ShowWarningMessage(m_evolveMoneyNotEnough, null);
    }

    /// <summary>
    /// Passes only when a weapon is selected, each listed item is owned in at least the required
    /// number, and game coin covers m_money.
    /// </summary>
    bool CanEvolve()
    {
        if (m_weapon == null)
        {
            Debug.Log("No Weapon");
            return false;
        }

        var npETp = m_eitemStore.GetAt(m_weapon.Star);
        for (int i = 0; i < npETp.item_list.Count; i++)
        {
            if (ItemManager.Ins.GetItemAmount(npETp.item_list[i]) < npETp.item_number[i])
            {
                return false;
            }
        }

        if (!UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, npETp.m_money))
        {
            return false;
        }

        return true;
    }

    void EvolveWeapon()
    {
        var request = new WeaponEvolveRequest();
        // BackToMain is hooked to the next weapon refresh before posting. The request carries only
        // m_weapon's id.
        EventDelegate.Add(WeaponManager.Ins.onQueryWeapon, m_trigger.BackToMain);
        request.weaponid = m_weapon.m_id;
        UnityWebRequest.Instance.Post<WeaponEvolveRequest>(request);
    }

    public void WeaponEvolveResponse(string jsonText)
    {
        var response = JsonConverter.ToObject<WeaponEvolveResponse>(jsonText);
        // The reply's version goes to WeaponManager.HandleVerSync.
        WeaponManager.Ins.HandleVerSync(response.ver);
    }

    /// <summary>
    /// Puts the list into partner-picking mode for m_weapon. It clears every tab's state, hides the
    /// top controls, filters the list and resets the sale selection.
    /// </summary>
    public void SetApplyFromEvolve()
    {
        m_applyfrom = ApplyFrom.Evolve;
        for (int i = 0; i < TagCount; ++i)
        {
            ReuseViews[i].ClearState();
        }
        hidetopbtn();
        OnQueryWeapon();
        OnResetSell();
    }

    public void ClearWeaponEat()
    {
        m_weaponEat = null;
    }

    /// <summary>
    /// Finds the controls by GameObject name among all UISprite children, including inactive ones,
    /// so renaming those objects in the scene stops them from being hidden.
    /// </summary>
    public void hidetopbtn()
    {
        var uiplist = m_weaponObject.GetComponentsInChildren<UISprite>(true);
        foreach (UISprite ui in uiplist)
        {
            if (ui.gameObject.name == "SortRoot")
            {
                ui.gameObject.SetActive(false);
            }

            if (ui.gameObject.name == "SellObj(Clone)" || ui.gameObject.name == "ExpanObj(Clone)" || ui.gameObject.name == "CutBtn")
            {
                ui.gameObject.SetActive(false);
            }
        }

        m_closeToEvolve.gameObject.SetActive(true);
    }
    /// <summary>
    /// Unlike hidetopbtn, CutBtn is not matched here, and the evolve close button is hidden.
    /// </summary>
    public void showtopbtn()
    {
        var uiplist = m_weaponObject.GetComponentsInChildren<UISprite>(true);
        foreach (UISprite ui in uiplist)
        {
            if (ui.gameObject.name == "SortRoot")
            {
                ui.gameObject.SetActive(true);
            }

            if (ui.gameObject.name == "SellObj(Clone)" || ui.gameObject.name == "ExpanObj(Clone)")
            {
                ui.gameObject.SetActive(true);
            }
        }

        m_closeToEvolve.gameObject.SetActive(false);
    }
    #endregion

    #region StrongWeapon
    /// <summary>
    /// Owned stone counts refresh whenever ItemManager reports an item query. The list entries are
    /// created before the sprites and counts are loaded.
    /// </summary>
    void StrongStart()
    {
        EventDelegate.Add(ItemManager.Ins.onQueryItem, LoadStrongStoneNumber);
        WebResponseDispatcher.Register("WeaponStrongResponse", WeaponStrongResponse);

        StrongListInit();
        LoadSelectStrongStoneIni();
    }
    void StrongDestroy()
    {
        EventDelegate.Remove(ItemManager.Ins.onQueryItem, LoadStrongStoneNumber);
        WebResponseDispatcher.UnRegister("WeaponStrongResponse", WeaponStrongResponse);
    }

    /// <summary>
    /// At max shark level it warns. Otherwise it zeroes the chosen counts, opens the strong panel
    /// and redraws it with the strong button disabled.
    /// </summary>
    public void CheckToStrong()
    {
        if (m_weapon.SharkDetail.level == m_weapon.SharkDetail.maxLevel)
        {
            WarningSystem.Instance.ShowWarningMessage(m_strongFullMsg, null);
        }
        else
        {
            foreach (StrongStone ss in m_stronglist)
            {
                ss.m_number = 0;
            }
            LoadWeaponImageInStrong();
            m_trigger.OpenStrong();
            ShowStrongStone();

            m_strongBtn.isEnabled = false;
        }
    }

    /// <summary>
    /// Fills one icon cell per chosen unit, regular stones first and then special ones, and blanks
    /// the remaining cells up to 10. The units must fit in those 10 cells, and AddStone's cap keeps
    /// the regular ones within it.
    /// </summary>
    public void ShowStrongStone()
    {
        int count = 0;
        int totalSharkAdd = 0;
        if (m_stronglist.Count > 0)
        {
            var itp = DataManager.instance.GetStorage<ItemTemplateStorage>();
            foreach (StrongStone ss in m_stronglist)
            {
                ItemTemplate temp = itp.GetAt(ss.m_id);

                for (int num = 0; num < ss.m_number; num++)
                {
                    m_strongitem[count].LoadedBindAtlas(temp.Desc);
                    count++;
                }
                // The cost is the sum of values[0] × count. For example, two stones at 100 and one
                // at 300 cost 500, fill 3 cells and leave 7 blank.
                totalSharkAdd += temp.values[0] * ss.m_number;
            }
        }

        if (m_specialstone.Count > 0)
        {
            foreach (StrongStone ss in m_specialstone)
            {
                for (int num = 0; num < ss.m_number; num++)
                {
                    m_strongitem[count].LoadedBindAtlas(UICommon.GetIconDes(RandomItemType.STONE));
                    count++;
                }
            }
        }

        // The button follows totalClickStone from the selection panel, not the counts held in
        // m_stronglist.
        if (totalClickStone <= 0)
        {
            m_strongBtn.isEnabled = false;
        }
        else
        {
            m_strongBtn.isEnabled = true;
        }
        m_costmoney.Number = totalSharkAdd;
        if (!UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, totalSharkAdd))
        {
            m_costMoneyColor.enabled = true;
            m_costMoneyColor.tweenFactor = 0;
            m_costMoneySpriteColor.enabled = true;
            m_costMoneySpriteColor.tweenFactor = 0;

            m_expPosBarColor.tweenFactor = 0;
        }
        else
        {
            m_costMoneyColor.enabled = false;
            m_costMoneySpriteColor.enabled = false;
            m_costmoney.Color = Color.white;
            m_costMoneyLabel.color = Color.white;
        }

        for (int i = count; i < 10; i++)
        {
            m_strongitem[i].LoadedBindAtlas(UICommon.GetNullIconDes());
        }

        LoadWeaponInStrong();
    }
    /// <summary>
    /// Shows the before values from m_weapon with its attack halved, then projects the after values
    /// on a copy with the stones' value × count added to m_sharktime.
    /// </summary>
    public void LoadWeaponInStrong()
    {
        int addition = 0;
        Weapon posWeapon = new Weapon();
        int preAtk = m_weapon.Attack;
        PreStrongWeaponValue(m_weapon.SharkDetail, m_weapon.Attack/2);
        posWeapon = AssignWeapon(m_weapon);
        if (m_stronglist.Count > 0)
        {
            var itp = DataManager.instance.GetStorage<ItemTemplateStorage>();
            foreach (StrongStone ss in m_stronglist)
            {
                ItemTemplate temp = itp.GetAt(ss.m_id);
                addition += temp.value * ss.m_number;
            }

            posWeapon.m_sharktime += addition;
            // overflowExp is the excess over the star limit, and the copy is clamped to that
            // limit. With a limit of 100, sharktime 90 and 25 added, the total is 115, overflowExp
            // is 15 and the copy is set to 100.
            overflowExp = posWeapon.m_sharktime - DataManager.Config.LimitSharkTime[m_weapon.Star - 1];
            if (posWeapon.m_sharktime > DataManager.Config.LimitSharkTime[m_weapon.Star - 1])
                posWeapon.m_sharktime = DataManager.Config.LimitSharkTime[m_weapon.Star - 1];
        }
        // overflowExp is updated above only when stones are listed. ShowSharkTime reads whatever
        // value is current.
        ShowSharkTime(m_weapon.SharkDetail, addition);
        PosStrongWeaponValue(posWeapon.SharkDetail, posWeapon.Attack/2,preAtk);
    }
    /// <summary>
    /// Removes itself from onQueryWeapon so it runs once after each strong request. It then zeroes
    /// the chosen counts and totals and redraws.
    /// </summary>
    public void CleanStrongList()
    {
        EventDelegate.Remove(WeaponManager.Ins.onQueryWeapon, CleanStrongList);
        foreach (StrongStone ss in m_stronglist)
        {
            ss.m_number = 0;
        }
        ClearStoneNumber();

        ShowStrongStone();
    }

    public void CheckStrong()
    {
        WarningSystem.Instance.ShowWarningMessageYesNo(m_checkStrongMsg, DoStrongInvoke);
    }
    /// <summary>
    /// Calls DoStrong by name after 0.1 seconds. Renaming DoStrong silently stops strengthening.
    /// </summary>
    void DoStrongInvoke()
    {
        Invoke("DoStrong", 0.1f);
    }
    void DoStrong()
    {
        // Checks game coin against the cost currently displayed.
        if (!UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, m_costmoney.Number))
        {
            WarningSystem.Instance.ShowWarningMessage(m_strongMoneyNotEnough, null);
            return;
        }

        StrongWeapon();
    }
    private void StrongWeapon()
    {
        if (m_weapon == null)
        {
            Debug.Log("No Weapon");
            return;
        }

        var request = new WeaponStrongRequest();

        request.weaponid = m_weapon.m_id;
        // Only stones with a nonzero count are sent, while the special stones list goes as it
        // stands.
        List<StrongStone> temp = new List<StrongStone>();
        foreach (StrongStone stone in m_stronglist)
        {
            if (stone.m_number!=0)
            {
                temp.Add(stone);
            }
        }
        request.stone = temp;
        request.specialstone = m_specialstone;
        UnityWebRequest.Instance.Post<WeaponStrongRequest>(request);
        // The cleanup is hooked after posting and runs on the next weapon refresh.
        EventDelegate.Add(WeaponManager.Ins.onQueryWeapon, CleanStrongList);
    }

    /// <summary>
    /// A maxShark reply shows the finished message, and every strong effect plays in either case.
    /// </summary>
    public void WeaponStrongResponse(string jsonText)
    {
        var response = JsonConverter.ToObject<WeaponStrongResponse>(jsonText);
        if (response.maxShark==true)
        {
            WarningSystem.Instance.ShowWarningMessage(m_strongFinished, null);
        }
        m_strongEffect.ForEach((content) =>
        {
            content.PlayEffect();
        });
    }

    /// <summary>
    /// Copies id, template, sharktime, evolvetime and slot ids into a fresh Weapon so previews can
    /// change it without touching the real one. The copy's slot array has three entries, so a
    /// longer source array would overrun it.
    /// </summary>
    private Weapon AssignWeapon(Weapon a_weapon)
    {
        Weapon temp = new Weapon();
        temp.m_id = a_weapon.m_id;
        temp.m_template = a_weapon.m_template;
        temp.m_sharktime = a_weapon.m_sharktime;
        temp.m_evolvetime = a_weapon.m_evolvetime;

        temp.slot_id = new int[3];
        for (int j = 0; j < a_weapon.slot_id.Length; j++)
        {
            temp.slot_id[j] = a_weapon.slot_id[j];
        }
        return temp;
    }

    /// <summary>
    /// At max level the max sprite replaces the level number. The attack shown is the value the
    /// caller passes in.
    /// </summary>
    private void PreStrongWeaponValue(SharkDetailClass sd, int atk)
    {
        bool maxlevel = (sd.level == sd.maxLevel);
        if (maxlevel)
        {
            m_preMaxLevel.gameObject.SetActive(true);
            m_sharkLevelBefore.gameObject.SetActive(false);
        }
        else
        {
            m_preMaxLevel.gameObject.SetActive(false);
            m_sharkLevelBefore.gameObject.SetActive(true);
            m_sharkLevelBefore.Number = sd.level;
        }
        m_atkBefore.Number = atk;
    }

    /// <summary>
    /// At max level the max sprite is shown, green if the attack changed and white if not. Below
    /// max, the level number is shown, and the level and attack turn green when the attack differs
    /// from the before value.
    /// </summary>
    private void PosStrongWeaponValue(SharkDetailClass sd, int atk, int preAtk)
    {
        bool maxlevel = (sd.level == sd.maxLevel);
        if (maxlevel)
        {
            m_posMaxLevel.gameObject.SetActive(true);
            m_sharkLevelAfter.gameObject.SetActive(false);

            if (preAtk == atk)
            {
                m_posMaxLevel.color = Color.white;
            }
            else
            {
                m_posMaxLevel.color = Color.green;
            }
        }
        else
        {
            m_posMaxLevel.gameObject.SetActive(false);
            m_sharkLevelAfter.gameObject.SetActive(true);
            m_sharkLevelAfter.Number = sd.level;
        }
        m_atkAfter.Number = atk;

        if (preAtk != atk)
        {
            m_sharkLevelAfter.Color = Color.green;
            m_atkAfter.Color = Color.green;
            m_sharkLevelAfter.Color = Color.green;
        }
        else
        {
            m_sharkLevelAfter.Color = Color.white;
            m_atkAfter.Color = Color.white;
            m_sharkLevelAfter.Color = Color.white;
        }
    }

    /// <summary>
    /// Below max level, the base bar shows nowExp / maxExp and the projection bar shows (nowExp +
    /// total) / maxExp. For example, 40 of 100 with 30 added gives 0.4 and 0.7.
    /// </summary>
    private void ShowSharkTime(SharkDetailClass sharkDetail, int total)
    {
        m_sharkTime.Number = total;
        m_sharkTime.Color = Color.white;

        // At max level the full marker shows, the base bar is filled and the projection bar is
        // emptied.
        if (sharkDetail.level == sharkDetail.maxLevel)
        {
            m_sharkFull.SetActive(true);
            m_shark.SetActive(false);
            m_overflow.SetActive(false);

            m_expBar.value = 1;
            m_expPosBar.value = 0;
        }
        else
        {
            m_sharkFull.SetActive(false);
            m_shark.SetActive(true);

            if (total == 0)
            {
                m_sharkTimeLabel.text = sharkDetail.nowExp.ToString() + "/" + sharkDetail.maxExp.ToString();
                m_sharkTimeLabel.color = Color.white;
                m_expPosBar.value = 0;
                m_expBar.value = (float)sharkDetail.nowExp / (float)sharkDetail.maxExp;
                m_overflow.SetActive(false);
            }
            else
            {
                m_expPosBar.value = (float)(sharkDetail.nowExp + total) / (float)sharkDetail.maxExp;
                m_expBar.value = (float)sharkDetail.nowExp / (float)sharkDetail.maxExp;

                // A positive overflowExp from the last projection turns the figures red and shows
                // the excess. Otherwise the sum is shown in green; the bracketed codes in the
                // label text set those colours.
                if (overflowExp > 0)
                {
                    m_sharkTime.Color = Color.red;
                    m_overflowExp.Number = overflowExp;
                    m_overflow.SetActive(true);
                    m_sharkTimeLabel.text = "[FF0000]" + (sharkDetail.nowExp + total).ToString() + "[FFFFFF]/" + sharkDetail.maxExp.ToString();
                }
                else
                {
                    m_overflow.SetActive(false);
                    m_sharkTime.Color = Color.green;
                    m_sharkTimeLabel.text = "[00FF00]" + (sharkDetail.nowExp + total).ToString() + "[FFFFFF]/" + sharkDetail.maxExp.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds m_stronglist from the chosen counters, using the same index into
    /// StrongStoneTemplate, then redraws the strong panel.
    /// </summary>
    public void SetSelectStrongStone()
    {
        m_stronglist.Clear();
        for (int i = 0; i < m_strongStoneItemList.Count; i++)
        {
            StrongStone strong = new StrongStone();
            strong.m_id = DataManager.Config.StrongStoneTemplate[i];
            strong.m_number = m_strongStoneItemList[i].Number;
            m_stronglist.Add(strong);
        }
        ShowStrongStone();
    }

    /// <summary>
    /// Restores the selection panel from m_stronglist. Each stone id must appear in
    /// StrongStoneTemplate, because FindIndex returns -1 for an unknown id. It then recomputes all
    /// totals.
    /// </summary>
    public void ShowStrongStoneDetail()
    {
        totalClickShark = 0;
        totalClickCost = 0;
        totalClickStone = 0;
        overflowExp = 0;

        foreach (StrongStone stone in m_stronglist)
        {
            int a = DataManager.Config.StrongStoneTemplate.FindIndex(x => x == stone.m_id);
            m_strongStoneItemList[a].Number = stone.m_number;

            var item = m_itemStore.GetAt(stone.m_id);
            totalClickShark += item.value * stone.m_number;
            totalClickCost += item.values[0] * stone.m_number;
            totalClickStone += stone.m_number;
        }

        CountSharkDetail();
    }

    /// <summary>
    /// Refuses at 10 units in total, and also when the chosen count already equals what is owned;
    /// with 3 owned and 3 chosen, the next add warns. Otherwise it adds one unit's cost and shark
    /// time.
    /// </summary>
    public void AddStone(int place)
    {
        if (totalClickStone >= 10)
        {
            WarningSystem.Instance.ShowWarningMessage(m_strongStoneClickFull, null);
            return;
        }

        if (m_strongStoneNumberList[place].Number <= m_strongStoneItemList[place].Number)
        {
            WarningSystem.Instance.ShowWarningMessage(m_strongStoneNotEnough, null);
            return;
        }

        totalClickStone++;
        var itp = m_itemStore.GetAt(DataManager.Config.StrongStoneTemplate[place]);
        totalClickCost += itp.values[0];
        totalClickShark += itp.value;
        m_strongStoneItemList[place].Number++;

        CountSharkDetail();
    }

    /// <summary>
    /// Takes away one unit's cost and shark time only when that stone has a chosen count above
    /// zero.
    /// </summary>
    public void MinusStone(int place)
    {
        if (m_strongStoneItemList[place].Number > 0)
        {
            totalClickStone--;
            var itp = m_itemStore.GetAt(DataManager.Config.StrongStoneTemplate[place]);
            totalClickCost -= itp.values[0];
            totalClickShark -= itp.value;
            m_strongStoneItemList[place].Number--;

            CountSharkDetail();
        }
    }

    /// <summary>
    /// Zeroes all three totals and every chosen counter, then recomputes the preview.
    /// </summary>
    public void ClearStoneNumber()
    {
        totalClickStone = 0;
        totalClickCost = 0;
        totalClickShark = 0;

        foreach (SpriteNumberEx num in m_strongStoneItemList)
        {
            num.Number = 0;
        }

        CountSharkDetail();
    }

    public void LoadSelectStrongStoneIni()
    {
        LoadStrongStoneSprite();
        LoadStrongStoneNumber();
    }

    /// <summary>
    /// Reloads owned amounts and covers any stone with none owned. It runs on every item query.
    /// </summary>
    public void LoadStrongStoneNumber()
    {
        for (int i = 0; i < m_strongStoneNumberList.Count; i++)
        {
            m_strongStoneNumberList[i].Number = ItemManager.Ins.GetItemAmount(DataManager.Config.StrongStoneTemplate[i]);
            if (m_strongStoneNumberList[i].Number == 0)
            {
                m_coverOnStrongStone[i].SetActive(true);
            }
            else
            {
                m_coverOnStrongStone[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Loads each stone's icon, name, description and owned amount by index into
    /// StrongStoneTemplate, so all these lists must be at least as long as m_strongStoneSprite.
    /// </summary>
    private void LoadStrongStoneSprite()
    {
        for (int i = 0; i < m_strongStoneSprite.Count; i++)
        {
            var itemtemp = m_itemStore.GetAt(DataManager.Config.StrongStoneTemplate[i]);
            m_strongStoneSprite[i].LoadedBindAtlas(itemtemp.Desc);

            //Get Name

            m_strongStoneName[i].SetUp(itemtemp.Desc);
            //Get Desc
            m_strongStoneDesc[i].SetUp(itemtemp.Desc.m_category, itemtemp.Desc.m_commentStrTag);

            //Get Number
            m_strongStoneNumberList[i].Number = ItemManager.Ins.GetItemAmount(itemtemp.ID);
        }
    }

    /// <summary>
    /// Previews the level after adding totalClickShark on a copy clamped to the star limit,
    /// updating overflowExp along the way. The full marker shows when the copy's MaxLevel equals
    /// its level; otherwise the level turns green when it differs from the current one.
    /// </summary>
    private void CountSharkDetail()
    {
        m_totalStoneInSelect.Number = totalClickShark;
        m_costMoneyInSelect.Number = totalClickCost;
        m_totalSelectInSelect.Number = totalClickStone;
        m_preLevelInSelect.Number = m_weapon.SharkDetail.level;

        if (!UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, m_costMoneyInSelect.Number))
        {
            m_costMoneyInSelect.Color = Color.red;
        }
        else
        {
            m_costMoneyInSelect.Color = Color.white;
        }

        Weapon posWeapon = new Weapon();
        posWeapon = AssignWeapon(m_weapon);
        posWeapon.m_sharktime += totalClickShark;
        overflowExp = posWeapon.m_sharktime - DataManager.Config.LimitSharkTime[m_weapon.Star - 1];
        if (posWeapon.m_sharktime > DataManager.Config.LimitSharkTime[m_weapon.Star - 1])
            posWeapon.m_sharktime = DataManager.Config.LimitSharkTime[m_weapon.Star - 1];

        if (posWeapon.MaxLevel == posWeapon.SharkDetail.level)
        {
            m_poeFullInSelect.SetActive(true);
            m_posLevelInSelect.gameObject.SetActive(false);
        }
        else
        {
            m_poeFullInSelect.SetActive(false);
            m_posLevelInSelect.gameObject.SetActive(true);
            m_posLevelInSelect.Number = posWeapon.SharkDetail.level;
            if (m_posLevelInSelect.Number != m_preLevelInSelect.Number)
            {
                m_posLevelInSelect.Color = Color.green;
            }
            else
            {
                m_posLevelInSelect.Color = Color.white;
            }
        }
    }

    /// <summary>
    /// Adds one zero-count entry per template id. StrongStart calls it once and it appends to
    /// whatever the list already holds.
    /// </summary>
    private void StrongListInit()
    {
        foreach (var stoneTemp in DataManager.Config.StrongStoneTemplate)
        {
            StrongStone a = new StrongStone();
            a.m_id = stoneTemp;
            a.m_number = 0;
            m_stronglist.Add(a);
        }
    }

    private int CountSharkLevel(int sharktime)
    {
        GameConfig gc = DataManager.Config;
        int left = sharktime;
        int level = 0;
        for (int i = 0; i < gc.SharkIncrease.Count; i++)
        {
            for (int j = 0; j < gc.SharkRange; j++)
            {
                if (left >= gc.SharkIncrease[i])
                {
                    left -= gc.SharkIncrease[i];
                    level++;
                }
                else
                {
                    return level;
                }
            }
        }
        return level;
    }

    /// <summary>
    /// Shows the selected weapon's image, enchant markers and in-use marker on the strong panel.
    /// </summary>
    private void LoadWeaponImageInStrong()
    {
        m_weaponImageInStrong.LoadedBindAtlas(m_weapon.Desc);
        m_weapon.ShowWeaponEnchantNum(m_enchantNumInStrong, m_enchantHeadInStrong);

        if (m_weapon.m_usecard != -1)
        {
            m_weaponUsedInStrong.SetActive(true);
        }
        else
        {
            m_weaponUsedInStrong.SetActive(false);
        }
    }
    /// <summary>
    /// At max shark level it warns. Otherwise it opens the stone selection panel and restores the
    /// counts from m_stronglist.
    /// </summary>
    public void CheckToStrongStone()
    {
        if (m_weapon.SharkDetail.level == m_weapon.SharkDetail.maxLevel)
        {
            WarningSystem.Instance.ShowWarningMessage(m_strongFullMsg, null);
        }
        else
        {
            m_trigger.OpenStone();
            ShowStrongStoneDetail();
        }
    }
    #endregion

}
