/// <summary>
/// 卡牌Info管理器
/// </summary>
using System;
using UnityEngine;
using System.Text;
using System.Linq;

using System.Collections.Generic;

/// <summary>
/// Drives a card-detail screen with one panel per upgrade feature: all-info, train, rank-up,
/// skill-up, passive-skill-up, equip, glow, refresh and plus. Apply stores the card in m_curPacket
/// and rebuilds every panel from it, and Open picks which panel is visible. Button handlers post
/// requests through UnityWebRequest. Start registers the server responses with
/// WebResponseDispatcher and subscribes to the card, item and weapon query events, which re-apply
/// data. Sacrifice pickers borrow the shared CardBagManager by installing callbacks, and each
/// return path removes them and reopens the calling panel.
/// </summary>
public class CardInfoManager : MonoBehaviour
{
	//=== 卡片資料 ===================
	public CardBagManager	m_cardBag		= null;
	public CardBagFilter	m_cardBagFilter	= null;

	//=== UI元件 =====================
	public GameObject		m_root			= null;
	/// <summary>
	/// Indexed by the integer value of CardInfoType in Open; InitAllInfo overwrites slot 0 with the
	/// instantiated all-info panel, so the list needs at least one entry.
	/// </summary>
	public List<GameObject> m_panels		= null;
	
	/// <summary>
	/// The card every panel reads from; set only by Apply, so Apply must run before any click or
	/// response handler that reads it.
	/// </summary>
	CardPacket				m_curPacket;
	
	public UIButton			m_btn_close		= null;
	
	/// <summary>
	/// Executed after a card-bag picker closes to play this screen's return animation.
	/// </summary>
	public EventDelegate	m_selfAniCallback	= null;

	/// <summary>
	/// Slot 0 is the close button position for the all-info panel, slot 1 is the position for every
	/// other panel.
	/// </summary>
	public Vector3[]		m_btn_close_pos;

	//=== AllInfo ==================
	[Header("=== AllInfo ==================")]
	private CardAllInfo		m_allInfo			= null;
	public	GameObject		m_allInfoPrefab		= null;
	public	GameObject		m_allInfoBG			= null;

	//=== Train ====================
	[Header("=== Train ====================")]
	public SpriteNumberEx	m_train_curSoul;
	public SpriteNumberEx	m_train_maxSoul;
	public UISlider			m_train_SoulSlider;

	public BindAtlasLoader	m_trainIcon;
	public SpriteNumberEx	m_train_plus;	
	public SpriteNumberEx	m_train_from_Lv;
	public SpriteNumberEx	m_train_to_lv;	
	public SpriteNumberEx	m_train_cur_total_exp;
	public SpriteNumberEx	m_train_cur_level_exp;
	public SpriteNumberEx	m_train_max_exp;
	public SpriteNumberEx	m_train_need_exp;
	public SpriteNumberEx	m_train_cost;
	public SpriteNumberEx	m_train_cost_exp;
	public SpriteNumberEx[]	m_train_from_stat;
	public SpriteNumberEx[]	m_train_to_stat;
	public UILabel			m_train_expLabel;
	public UISlider			m_train_expSlider;
	/// <summary>
	/// Slot 0 shows progress already owned within the current level, slot 1 shows progress
	/// including the pending import.
	/// </summary>
	public TweenSlider[]	m_train_expSlider_tween;
	public UIButton			m_train_btn;
	public UIButton			m_train_sure_btn;
	public UIButton			m_train_toRankup_btn;
	public TweenColor[]		m_train_cost_tween			= null;
	public TweenColor[]		m_train_tp_tween			= null;
	public List<EffectPlayer>	m_train_effect;
	//=== RankUp ===================
	[Header("=== RankUp ===================")]
	public BindAtlasLoader	m_rankup_icon_from;
	public BindAtlasLoader	m_rankup_icon_to;
	/// <summary>
	/// Up to this many item requirements can be shown; slots past the configured list are hidden by
	/// OnRankUpQueryItem.
	/// </summary>
	public BindAtlasLoader[]m_rankup_item_icon			= null;
	public SpriteNumberEx[]	m_rankup_cur;
	public SpriteNumberEx[]	m_rankup_need;
	public GameObject[]		m_rankup_item_over;
	public SpriteNumberEx[]	m_rankup_lv_from;
	public SpriteNumberEx[]	m_rankup_lv_to;
	public SpriteNumberEx	m_rankup_moneyneed;
	public GameObject[]		m_rankup_from_stars;
	public GameObject[]		m_rankup_to_stars;
	public UIButton			m_rankup_btn			= null;
	public TweenColor[]		m_rankup_moneyneed_tween			= null;
	public UIWarningMsg 	m_rankUpSuccessMsg;
	//=== SkillUp ==================
	[Header("=== SkillUp ==================")]
	public BindAtlasLoader[]m_skup_item_icon			= null;
	public SpriteNumberEx[]	m_skup_cur;
	public SpriteNumberEx[]	m_skup_need;
	public GameObject[]		m_skup_item_over;
	public SpriteNumberEx	m_skup_moneyneed;
	public SpriteNumberEx[]	m_skup_lv_from;
	public SpriteNumberEx[]	m_skup_lv_to;
	public SpriteNumberEx	m_skup_turn_from;
	public SpriteNumberEx	m_skup_turn_to;
	public UIButton			m_skup_btn			= null;
	public TweenColor[]		m_skup_moneyneed_tween			= null;	
	public SetLabelString[]	m_skup_des			= null;
	public UIWarningMsg 	m_skUpSuccessMsg;
	public UIWarningMsg 	m_skUpMaxSuccessMsg;
	public UIWarningMsg 	m_skUpRankNotEnoughMsg;
	//=== PSkillUp ==================
	[Header("=== PSkillUp ==================")]
	public BindAtlasLoader		m_pskupIcons;
	public List<BindAtlasLoader>m_pskupSacIcons		= null;
	public List<SpriteNumberEx>	m_pskupSacLevels	= null;
	public List<SpriteNumberEx>	m_pskupSacPlusies = null;

	public SpriteNumberEx		m_pskup_moneyneed;
	public SpriteNumberEx		m_pskup_this_exp;
	public TweenColor			m_pskup_moneyneed_tween = null;
	public TweenColor			m_pskup_this_exp_tween = null;
	public TweenColor			m_pskup_this_chance_tween = null;
	public UILabel				m_pskup_expLabel = null;
	public UILabel				m_pskup_chanceLevel = null;
	public SetLabelString[]		m_pskupDesTitle = null;
	public SetLabelString		m_pskupDes = null;

	/// <summary>
	/// Slot 0 shows the current fraction of the combine gap, slot 1 the fraction after the chosen
	/// sacrifices.
	/// </summary>
	public TweenSlider[]		m_pskup_expSlider_tween = null;

	public UIButton				m_pskUpBtn = null;
	public List<EffectPlayer>	m_pskup_effect;

	/// <summary>
	/// Card ids chosen as sacrifices for the passive skill upgrade; replaced on each picker return
	/// and sent as-is by OnPSkillUpClickSure.
	/// </summary>
	private List<int>			m_pskup_sac		= new List<int>();

	public UIWarningMsg 		m_pskUpSureMsg;
	public UIWarningMsg 		m_pskUpSuccessMsg;
	public UIWarningMsg 		m_pskUpOverSacMsg;
	//=== Equip ====================
	[Header("=== Equip ====================")]
	public GameObject		m_wpItemPrefab = null;
	public GameObject		m_noWeapon = null;
	public UIScrollView		m_wpView = null;

	public BindAtlasLoader	m_fromWpIcon;
	public BindAtlasLoader	m_toWpIcon;
	public SpriteNumberEx[]	m_fromWpStat;
	public SpriteNumberEx[]	m_toWpStat;
	public GameObject		m_fromWpFit;
	public GameObject		m_toWpFit;

	public BindAtlasLoader	m_wpSelfIcon;
	public BindAtlasLoader	m_wpSelfRace;
	public SpriteNumberEx	m_wpSelfLevel;
	public SpriteNumberEx	m_wpSelfGeneration;
	public SpriteNumberEx	m_wpSelfPlus;
	public GameObject		m_wpSelfInTeam;

	public BindAtlasLoader	m_wpTargetIcon;
	public SpriteNumberEx	m_wpTargetLevel;
	public SpriteNumberEx	m_wpTargetGeneration;
	public SpriteNumberEx	m_wpTargetPlus;
	public GameObject		m_wpTargetInTeam;
	/// <summary>
	/// Slot 0 is shown when the selected weapon already belongs to another card, slot 1 when it
	/// does not.
	/// </summary>
	public GameObject[]		m_wpTargetYesNo		= null;
	public List<SlotUnit>	m_wpTargetEnchant	= null;

	public UISprite			m_wpButton = null;
	public SetLabelString	m_wpButtonLabel = null;
	/// <summary>
	/// Index 0 is the sprite for the idle state set by ApplyEquip, index 1 the one used after a
	/// weapon is picked in OnEquipClick; m_wpButtonNameDes follows the same indexing.
	/// </summary>
	public string[]			m_wpButtonName;
	public DesNameColor[]	m_wpButtonNameDes;

	public List<EffectPlayer>	m_eq_effect;
	
	// Shared
	public int				m_curWp				= 0;
	/// <summary>
	/// Weapon picked in the list but not yet equipped; -1 means no pick. m_curWp above holds the
	/// weapon currently on the card, or -1 when the card has an empty slot list.
	/// </summary>
	public int				m_exchangeWp		= -1;
	/// <summary>
	/// Pooled list rows, reused by index across ApplyEquip calls; extra rows are destroyed and all
	/// rows are destroyed in OnDestroy.
	/// </summary>
	private List<CardEquipItem>	m_eqItemList	= new List<CardEquipItem>();
	//=== Glow =====================
	[Header("=== Glow =====================")]
	public GameObject		m_glowItemPrefab	= null;
	public UIScrollView		m_glowView			= null;
	public GameObject		m_glowIndexRoot		= null;
	public GameObject		m_glowSelectRoot	= null;
	public UIButton			m_glowClickBtn		= null;
	public UIButton[]		m_glowIndexBtn		= null;
	public UILabel[]		m_glowIndexLabel	= null;
	/// <summary>
	/// Holds labels even though the name reads as sprites; each is shown for unset slots and tinted
	/// by rank.
	/// </summary>
	public UILabel[]		m_glowIndexSprite	= null;
	/// <summary>
	/// Buttons created for the options of the open glow slot; destroyed and rebuilt each time
	/// OnGlowIndexChanged runs.
	/// </summary>
	private List<UIButton>	m_glowSelectBtn		= new List<UIButton>();
	public Color			m_glowColor			= Color.blue;
	public DesName			m_glowDefaultBtnMsg = null;
	public DesName[]		m_glowParamNames	= null;
	public SpriteNumberEx	m_glowCost			= null;
	public TweenColor[]		m_glowCost_tween	= null;
	public List<EffectPlayer>	m_glow_effect;
	public UIWarningMsg 		m_glow_selectSame_Msg = null;
	/// <summary>
	/// Zero-based glow slot being edited, derived from the one-based string passed to
	/// OnGlowIndexChanged.
	/// </summary>
	private int				m_glow_cur_index	= 0;
	/// <summary>
	/// Option index within the open slot, taken from the name of the clicked option object.
	/// </summary>
	private int				m_glow_cur_select	= 0;
	//=== Refresh ==================
	[Header("=== Refresh ==================")]
	public SpriteNumberEx[]	m_refresh_curStat;
	public SpriteNumberEx[]	m_refresh_toStat;
	public SpriteNumberEx[]	m_refresh_toPt;
	public SpriteNumberEx[]	m_refresh_keep;
	public SpriteNumberEx	m_refresh_item_count;
	public UIButton			m_refresh_btn;
	public UIButton[]		m_refresh_sub_btns;
	public GameObject	m_refresh_Pt_Root;
	public GameObject		m_refresh_keep_Root;
	public List<EffectPlayer>	m_refresh_effect;
	public UIWarningMsg 	m_refresh_AcceptMsg;
	public UIWarningMsg 	m_refresh_CancelMsg;
	//=== Plus ==================
	[Header("=== Plus ==================")]
	public BindAtlasLoader[]m_plus_icon;
	public BindAtlasLoader	m_plus_attribute;
	public BindAtlasLoader	m_plus_sac_attribute;
	public GameObject		m_plus_sac_exist;
	public GameObject[]		m_plus_no_more;
	public GameObject		m_plus_after_root;
	public Transform		m_plus_before_root;
	/// <summary>
	/// Slot 0 is used while plus can still rise, slot 1 once the card is at the configured plus
	/// maximum and the after-view is hidden.
	/// </summary>
	public Vector3[]		m_plus_before_pos;
	public UISprite			m_plus_item_icon;
	public SpriteNumberEx	m_plus_item_cur;
	public SpriteNumberEx	m_plus_item_need;
	public GameObject		m_plus_item_over;
	public SpriteNumberEx[]	m_plus_cardLv;	
	public SpriteNumberEx	m_plus_sacLv;
	public SpriteNumberEx	m_plus_sacPlus;
	public SpriteNumberEx[]	m_plus_now_next;
	public SpriteNumberEx[]	m_fromPlusStat;
	public SpriteNumberEx[]	m_toPlusStat;
	public SpriteNumberEx[]	m_fromPlusStat2;
	public SpriteNumberEx[]	m_toPlusStat2;
	public SpriteNumberEx	m_plusCost;
	public TweenColor[]		m_plus_moneyneed_tween			= null;	
	public UIButton			m_plus_btn;
	public List<EffectPlayer>	m_plus_effect;
	/// <summary>
	/// Id of the card chosen as plus sacrifice; 0 means none, which makes OnPlusClickSure do
	/// nothing.
	/// </summary>
	private int				m_curSac			= 0;
	public UIWarningMsg 	m_plus_SureMsg;
	public UIWarningMsg 	m_plus_successMsg;

	/// <summary>
	/// Handed to the weapon detail view as its close target when a list row is held.
	/// </summary>
	public EventDelegate 	m_goBackCardEquip;
	public WeaponDetailManager	m_weaponDetailManager;
	public MainUIAnimTrigger	m_mainTrigger;
	public WeaponAnimatorTrigger m_weaponTrigger;

	/// <summary>
	/// Pending training amount not yet sent; subtracted from the shown soul count and added to the
	/// shown experience until OnTrainSure posts it.
	/// </summary>
	private int				m_curImportExp		= 0;

	void Start()
	{
		// Builds the all-info panel before any Apply can reach it.
		InitAllInfo();

		// 相關Request
		WebResponseDispatcher.Register("CardRankUpResponse"		, OnRankUpResponse);
		// Each name maps to a handler here and the same pairs are removed in OnDestroy;
		// HandleRefreshResponse, for example, answers both refresh rolls and accept or cancel
		// picks only through this one name.
		WebResponseDispatcher.Register("CardSkillUpResponse"	, OnSkillUpResponse);
		WebResponseDispatcher.Register("CardPSkillUpResponse"	, OnPSkillUpResponse);
		WebResponseDispatcher.Register("WeaponExchangeResponse"	, OnWeaponExchanged);
		WebResponseDispatcher.Register("CardRefreshResponse"	, HandleRefreshResponse);
		WebResponseDispatcher.Register("CardAddexpResponse"		, OnTrainResponse);
		WebResponseDispatcher.Register("CardPlusResponse"		, HandlePlusResponse);

		// Query events re-apply data: a card query rebuilds all panels, item queries refresh the
		// three item-cost panels, a weapon query rebuilds the equip list.
		EventDelegate.Add(CardManager.Ins.onQueryCard, OnQueryCard);
		EventDelegate.Add(ItemManager.Ins.onQueryItem, OnRefreshQueryItem);
		EventDelegate.Add(ItemManager.Ins.onQueryItem, OnSkillUpQueryItem);
		EventDelegate.Add(ItemManager.Ins.onQueryItem, OnRankUpQueryItem);

		EventDelegate.Add(WeaponManager.Ins.onQueryWeapon, OnQueryWeapon);
	}
	
	void Update()
	{
	}

	/// <summary>
	/// Mirrors Start so that the singletons no longer call into a destroyed component.
	/// </summary>
	public void OnDestroy()
	{
		// 相關Request
		WebResponseDispatcher.UnRegister("CardRankUpResponse"	, OnRankUpResponse);
		// The name and handler pairs must match Start exactly for the removal to find them.
		WebResponseDispatcher.UnRegister("CardSkillUpResponse"	, OnSkillUpResponse);
		WebResponseDispatcher.UnRegister("CardPSkillUpResponse"	, OnPSkillUpResponse);
		WebResponseDispatcher.UnRegister("WeaponExchangeResponse", OnWeaponExchanged);
		WebResponseDispatcher.UnRegister("CardRefreshResponse"	, HandleRefreshResponse);
		WebResponseDispatcher.UnRegister("CardAddexpResponse"	, OnTrainResponse);
		WebResponseDispatcher.UnRegister("CardPlusResponse"		, HandlePlusResponse);

		EventDelegate.Remove(CardManager.Ins.onQueryCard, OnQueryCard);
		EventDelegate.Remove(ItemManager.Ins.onQueryItem, OnRefreshQueryItem);
		EventDelegate.Remove(ItemManager.Ins.onQueryItem, OnSkillUpQueryItem);
		EventDelegate.Remove(ItemManager.Ins.onQueryItem, OnRankUpQueryItem);
		
		EventDelegate.Remove(WeaponManager.Ins.onQueryWeapon, OnQueryWeapon);

		// Drops references to the all-info panel, its prefab and the card bag and filter.
		m_allInfo			= null;
		m_allInfoPrefab		= null;
		m_cardBag			= null;
		m_cardBagFilter		= null;

		// Equip rows were instantiated under the scroll view, so they are destroyed here; rows
		// already gone are skipped.
		for (int i = 0; i < m_eqItemList.Count; i++) 
		{
			if (m_eqItemList[i] != null && m_eqItemList[i].gameObject != null)
			{
				GameObject.Destroy(m_eqItemList[i].gameObject);
			}
		}
		m_eqItemList.Clear();
	}
	#region Public
	/// <summary>
	/// Routes the close button to a single caller-supplied callback and moves it to the all-info
	/// position.
	/// </summary>
	public void SetCloseTo(EventDelegate a_callback)
	{
		// Clearing first drops every earlier handler, so only a_callback stays attached.
		m_btn_close.onClick.Clear();
		m_btn_close.transform.localPosition = m_btn_close_pos[0];
		// The third argument makes it a one-shot delegate in NGUI, removed after its first run.
		EventDelegate.Add(m_btn_close.onClick, a_callback, true);
	}
	/// <summary>
	/// Sets the current card and rebuilds all nine panels in a fixed order, whether or not each is
	/// visible.
	/// </summary>
	public void Apply(CardPacket a_packet)
	{
		m_curPacket = a_packet;

		// All-info goes first since it may create its panel through InitAllInfo.
		ApplyAllInfo();
		ApplyTrain();		
		ApplyRankUp();		
		ApplySkillUp();
		ApplyPSkillUp();
		ApplyEquip();
		ApplyGlow();
		ApplyRefresh();
		ApplyPlus();
	}
	
	/// <summary>
	/// Activates only the panel whose list index equals the enum value and hides the rest; null
	/// entries are skipped.
	/// </summary>
	public void Open(CardInfoType a_type)
	{
		for (int i = 0; i < m_panels.Count; i++) 
		{
			if (m_panels[i] != null)
			{
				m_panels[i].SetActive(i == (int)a_type);
			}
		}
		// Only the all-info view shows the backdrop, and only it uses close-button position 0.
		m_allInfoBG.SetActive(a_type == CardInfoType.AllInfo);
		m_btn_close.transform.localPosition = m_btn_close_pos[a_type == CardInfoType.AllInfo ? 0 : 1];
	}
	#endregion

	#region EventHandler
	/// <summary>
	/// Handles the card query event; a card with id 0 or below, or one no longer held by
	/// CardManager, is not re-applied, so a deleted card leaves the screen as it was.
	/// </summary>
	public void OnQueryCard()
	{
		// 資料改變會直接刷新, 刪除且封包為否時不做刷新
		if (m_curPacket.id > 0 && CardManager.Ins.ExistCard(m_curPacket.id))
		{
			// The fresh packet from CardManager replaces m_curPacket and every panel is rebuilt.
			Apply(CardManager.Ins.GetCard(m_curPacket.id));
		}
	}
	#endregion

	#region 全部資訊相關
	/// <summary>
	/// Lazily creates the all-info panel once under m_root with a neutral local transform.
	/// </summary>
	private void InitAllInfo()
	{
		// Later calls return at once, so the prefab is instantiated only once for this component.
		if (m_allInfo != null)
			return;
				
		GameObject go = Instantiate(m_allInfoPrefab) as GameObject;
		go.name = "AllInfo";
		go.transform.parent = m_root.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;

		m_allInfo = go.GetComponent<CardAllInfo>();
		// Takes the place of whatever was in panel slot 0 so Open can toggle it.
		m_panels[0] = go;

		// The all-info skill buttons hand control to the card bag, which owns the navigation to
		// the skill panels.
		EventDelegate.Add(m_allInfo.m_skUpBtn.onClick, m_cardBag.OnFuncSkillUpClick);
		EventDelegate.Add(m_allInfo.m_pskUpBtn.onClick, m_cardBag.OnFuncPSkillUpClick);
	}

	/// <summary>
	/// Shows gallery data for a template and attribute pair, creating the panel first if needed.
	/// </summary>
	public void ApplyAllInfoFromGallery(int a_template, int a_attribute)
	{
		if (m_allInfo == null)
			InitAllInfo();
		
		m_allInfo.ApplyAllInfoFromGallery(a_template, a_attribute);
	}

	private void ApplyAllInfo()
	{
		if (m_allInfo == null)
			InitAllInfo();

		m_allInfo.SetPacket(m_curPacket);
		m_allInfo.ApplyAllInfo();
	}
	/// <summary>
	/// Lets callers show another card's data on the all-info panel without changing m_curPacket.
	/// </summary>
	public void ApplyInfoFromPacket(CardPacket a_card)
	{
		if (m_allInfo == null)
			InitAllInfo();

		m_allInfo.ApplyInfoFromPacket(a_card);
	}
	
	/// <summary>
	/// Relies on m_allInfo existing, which Start ensures through InitAllInfo.
	/// </summary>
	public void SetVerticalDrag(float val)
	{
		m_allInfo.SetVerticalDragAmount(val);
	}
	#endregion

	#region 裝備相關
	/// <summary>
	/// Rebuilds the equip panel: resets the pick, shows the card and its current weapon stats,
	/// clears the target side, then refills the sorted weapon list.
	/// </summary>
	public void ApplyEquip()
	{
		// A card with no slot array leaves the whole panel untouched.
		if (m_curPacket.eqs == null)
			return;

		// Only the first slot is used; an empty array yields -1.
		m_curWp = m_curPacket.eqs.Length > 0 ? m_curPacket.eqs[0] : -1;
		m_exchangeWp = -1;

		// Returning to state 0 matches the cleared pick, and highlight is removed from every row
		// since no id equals -1.
		m_wpButton.spriteName = m_wpButtonName[0];
		m_wpButtonLabel.SetUp(m_wpButtonNameDes[0]);
		m_eqItemList.ForEach(content => content.m_curSelect.SetActive(content.id == m_exchangeWp));

		PlayerTemplate charData 	= m_curPacket.GetPlayerTemplate();
		// from
		m_wpSelfIcon.LoadedBindAtlas(UICommon.generateCharAtlasByID(charData.m_iconImage), charData.m_iconImage.ToString());
		// The in-team marker and plus badge mirror the card; the plus badge hides at 0.
		m_wpSelfInTeam.SetActive(TeamManager.Ins.IsInTeam(m_curPacket.id));
		m_wpSelfLevel.Number		= m_curPacket.GetCharAttr().Level;
		m_wpSelfGeneration.Number	= m_curPacket.generation;
		m_wpSelfRace.LoadedBindAtlas(UICommon.GetIconDes(charData.m_race));
		m_wpSelfPlus.Number			= m_curPacket.plus;
		m_wpSelfPlus.gameObject.SetActive(m_wpSelfPlus.Number > 0);
		// target
		m_wpTargetYesNo[0].SetActive(false);
		m_wpTargetYesNo[1].SetActive(true);
		// from stats
		if (m_curWp > 0)
		{
			// Ids of 0 or below take the else branch and show a null icon with zeroed stats.
			Weapon weapon = WeaponManager.Ins.GetWeapon(m_curWp);
			WeaponTemplate wpTemplate = DataManager.instance.GetStorage<WeaponTemplateStorage>().GetAt(weapon.m_template);

			m_fromWpIcon.LoadedBindAtlas(wpTemplate.m_describe.m_atlas, wpTemplate.m_describe.m_sprite);
			// Full stats apply when the card's race equals the weapon's race limit, otherwise half
			// stats.
			CharAbility ability = charData.m_race == wpTemplate.m_raceLimit ? weapon.AllAbility : weapon.HalfAbility;
			// Seven parameters are shown; null entries in the stat arrays are skipped.
			for (int i = 0; i < 7; i++) 
			{
				if (m_fromWpStat[i] != null)
					m_fromWpStat[i].Number = ability.Param[i];
			}
			m_fromWpFit.SetActive(charData.m_race == wpTemplate.m_raceLimit);
			// Both fit markers restart their fade so the comparison blinks again on each apply.
			m_fromWpFit.GetComponent<TweenAlpha>().ResetToBeginning();
			m_fromWpFit.GetComponent<TweenAlpha>().PlayForward();

			m_toWpFit.GetComponent<TweenAlpha>().ResetToBeginning();
			m_toWpFit.GetComponent<TweenAlpha>().PlayForward();
		}
		else
		{
			m_fromWpIcon.LoadedBindAtlas(UICommon.GetNullIconDes());
			foreach (SpriteNumberEx val in m_fromWpStat)
			{
				if(val!=null)
					val.Number = 0;
			}
			m_fromWpFit.SetActive(false);
		}
		// to stats
		m_toWpIcon.LoadedBindAtlas(UICommon.GetNullIconDes());
		// The target side is reset to zero; coloring runs per stat so each compares against the
		// from value just set.
		for (int i = 0; i < 7; i++) 
		{
			if(m_toWpStat[i] != null)
			{
				m_toWpStat[i].Number = 0;
				UpdateToWpColor(i);
			}
			m_toWpFit.SetActive(false);
		}

		// All enchant slots start uncovered until a weapon is picked.
		foreach (SlotUnit val in m_wpTargetEnchant)
		{
			val.CoverSlot(false); 
		}

		int cWp = 0;
		// Wp 重排序 星等大小 -> 屬性由小到大
        List<Weapon> tempWp = new List<Weapon>(WeaponManager.Ins.GetWeaponList(true));
        // Orders by star descending, then race ascending; stars 3 race 2, 3 race 1 and 2 race 0
        // come out as (3,1), (3,2), (2,0).
        tempWp.Sort(
            (x, y) =>
            {
                if (x.Star.CompareTo(y.Star) != 0)
                    return -1 * x.Star.CompareTo(y.Star);
                else
                    return x.Race.CompareTo(y.Race);
            }
        );
        foreach (Weapon val in tempWp)
		{
			CardEquipItem 	wpItem = null;
			// A row is created only when the pool is shorter than the current position, otherwise
			// the existing row is reused.
			if (m_eqItemList.Count <= cWp)
			{
				// 沒有則去創建
				GameObject go = Instantiate(m_wpItemPrefab) as GameObject;
				go.transform.parent			= m_wpView.transform;
				go.transform.localRotation	= Quaternion.identity;
				go.transform.localScale		= Vector3.one;
				// Rows are laid out 110 units apart starting at -200, so row 0 sits at -200 and
				// row 3 at 130.
				go.transform.localPosition	= Vector3.right * (-200f + (110f * cWp));
				
				wpItem						= go.GetComponent<CardEquipItem>();
				m_eqItemList.Add(wpItem);
			}
			else
			{
				wpItem						= m_eqItemList[cWp];
			}
			
			// Fills the row from the weapon, passing the current card id.
			wpItem.Apply(val, m_curPacket.id);
			
			// The parameter reads the row's id property when clicked, so the handler gets the
			// row's current weapon id.
			EventDelegate equipClickEvent = new EventDelegate(this, "OnEquipClick");
			EventDelegate.Parameter param = new EventDelegate.Parameter(wpItem, "id");
			equipClickEvent.parameters.SetValue(param, 0);
			// Removing a matching delegate before adding keeps repeated applies from stacking
			// handlers on reused rows, when NGUI treats the two as equal.
			EventDelegate.Remove(wpItem.m_click.onClick, equipClickEvent);
			EventDelegate.Add(wpItem.m_click.onClick, equipClickEvent);

			// Holding a row opens the weapon detail view through OnEquipHold with the same id
			// binding.
			EventDelegate particleClickEvent = new EventDelegate(this, "OnEquipHold");
			EventDelegate.Parameter param2 = new EventDelegate.Parameter(wpItem, "id");
			particleClickEvent.parameters.SetValue(param2, 0);
			EventDelegate.Remove(wpItem.m_click.onHold, particleClickEvent);
			EventDelegate.Add(wpItem.m_click.onHold, particleClickEvent);
			cWp++;
		}

		// Rows beyond the weapon count are destroyed and removed, so the pool shrinks to fit.
		if (m_eqItemList.Count > cWp)
		{
			for (int i = cWp; i < m_eqItemList.Count; i++) 
			{
                GameObject.Destroy(m_eqItemList[i].gameObject);
			}
			
			m_eqItemList.RemoveRange(cWp, m_eqItemList.Count - cWp);
		}
		// The empty-list marker shows only when no weapon was listed.
		m_noWeapon.SetActive(cWp <= 0);
	}
	
	/// <summary>
	/// Equips the picked weapon on this card; nothing is sent when the pick equals the current
	/// weapon.
	/// </summary>
	public void OnEquipChangeClick()
	{
		if (m_exchangeWp != m_curWp)
		{
			// 取消原先裝備
			if (m_exchangeWp >= 0)
			{
				// When the picked weapon sits on another card, that card is unequipped first with
				// a weapon id of -1.
				Weapon w = WeaponManager.Ins.GetWeapon(m_exchangeWp);
				if (w.m_usecard > 0)
				{
					WeaponExchangeRequest weRequest = new WeaponExchangeRequest();
					weRequest.cardid	= w.m_usecard;
					weRequest.weaponid	= -1;
					UnityWebRequest.Instance.Post<WeaponExchangeRequest>(weRequest, true);// 武器
				}
			}
			// 裝備新的装备
			WeaponExchangeRequest wRequest = new WeaponExchangeRequest();
			// This request carries m_exchangeWp as is, so a pick of -1 sends -1.
			wRequest.cardid		= m_curPacket.id;
			wRequest.weaponid	= m_exchangeWp;

			UnityWebRequest.Instance.Post<WeaponExchangeRequest>(wRequest, true);// 武器
			// Effects play at once without waiting for the response.
			m_eq_effect.ForEach(content => content.PlayEffect());
        }
	}

	public void OnWeaponExchanged(string jsonString)
	{
	}

	public void OnQueryWeapon()
	{
		// The weapon query event rebuilds the list, which also resets the pick.
		ApplyEquip();
	}
	
	// 教學用
	public void OnEquipNewbieClick()
	{
		// Picks the first row, if any, as if it were clicked.
		if(m_eqItemList.Count > 0)
		{
			OnEquipClick(m_eqItemList[0].id);
		}
	}

	/// <summary>
	/// Records a pick, marks its row, and fills the target side with the weapon's stats, enchant
	/// slots and current owner.
	/// </summary>
	public void OnEquipClick(int a_id)
	{
		m_exchangeWp = a_id;
		
		// Switches the action button to its picked state.
		m_wpButton.spriteName = m_wpButtonName[1];
		m_wpButtonLabel.SetUp(m_wpButtonNameDes[1]);
		m_eqItemList.ForEach(content => content.m_curSelect.SetActive(content.id == m_exchangeWp));

		// Ids of 0 or below take the else branch and clear the target side.
		if (m_exchangeWp > 0)
		{
			// to stats
			PlayerTemplate charData 	= m_curPacket.GetPlayerTemplate();
			Weapon weapon = WeaponManager.Ins.GetWeapon(m_exchangeWp);
			WeaponTemplate wpTemplate = DataManager.instance.GetStorage<WeaponTemplateStorage>().GetAt(weapon.m_template);

			m_toWpIcon.LoadedBindAtlas(wpTemplate.m_describe.m_atlas, wpTemplate.m_describe.m_sprite);
			// Same full-or-half rule as ApplyEquip, but judged against this card's race.
			CharAbility ability = charData.m_race == wpTemplate.m_raceLimit ? weapon.AllAbility : weapon.HalfAbility;
			for (int i = 0; i < 7; i++) 
			{
				if (m_toWpStat[i] != null)
				{
					m_toWpStat[i].Number = ability.Param[i];
					UpdateToWpColor(i);
				}
			}
			m_toWpFit.SetActive(charData.m_race == wpTemplate.m_raceLimit);
			m_fromWpFit.GetComponent<TweenAlpha>().ResetToBeginning();
			m_fromWpFit.GetComponent<TweenAlpha>().PlayForward();

			m_toWpFit.GetComponent<TweenAlpha>().ResetToBeginning();
			m_toWpFit.GetComponent<TweenAlpha>().PlayForward();

			// Slots are uncovered first, then each empty slot id of -1 is covered.
			foreach (SlotUnit val in m_wpTargetEnchant)
			{
				val.CoverSlot(false); 
			}
			// Set SlotUnit	
			for (int i = 0; i < weapon.slot_id.Length; i++)
			{
				// A filled slot looks up the enchant stone and shows its template.
				if (weapon.slot_id[i] != -1)
				{
					EnchantStone en = EnchantStoneManager.Ins.GetEnchantStone(weapon.slot_id[i]);
					EnchantTemplate et = DataManager.instance.GetStorage<EnchantTemplateStorage>().GetAt(en.m_template);
					m_wpTargetEnchant[i].UpdateSlotEncahnt(et);
				}
				else
				{
					m_wpTargetEnchant[i].CoverSlot(true);
				}
			}
			// When sharktime differs from the configured limit for the weapon's star, the last
			// slot is uncovered again; Star - 1 indexes the limit list.
			if(weapon.m_sharktime != DataManager.Config.LimitSharkTime[weapon.Star -1])
			{
				m_wpTargetEnchant[weapon.slot_id.Length - 1].CoverSlot(false);
			}

			// An owner id above 0 switches the target view to that card's icon, level, generation,
			// team and plus.
			if (weapon.m_usecard > 0)
			{
				m_wpTargetYesNo[0].SetActive(true);
				m_wpTargetYesNo[1].SetActive(false);
				CardPacket card = CardManager.Ins.GetCard(weapon.m_usecard);
				PlayerTemplate charData2 = card.GetPlayerTemplate();
				m_wpTargetIcon.LoadedBindAtlas(UICommon.generateCharAtlasByID(charData2.m_iconImage), charData2.m_iconImage.ToString());
				m_wpTargetLevel.Number		= card.GetCharAttr().Level;
				m_wpTargetGeneration.Number	= card.generation;
				m_wpTargetInTeam.SetActive(TeamManager.Ins.IsInTeam(weapon.m_usecard));

				m_wpTargetPlus.Number		= card.plus;
				m_wpTargetPlus.gameObject.SetActive(m_wpTargetPlus.Number > 0);
			}
			else
			{
				m_wpTargetYesNo[0].SetActive(false);
				m_wpTargetYesNo[1].SetActive(true);
			}
		}
		else
		{
			// to stats
			m_toWpIcon.LoadedBindAtlas(UICommon.GetNullIconDes());
			for (int i = 0; i < 7; i++) 
			{
				if (m_toWpStat[i] != null)
				{
					m_toWpStat[i].Number = 0;
					UpdateToWpColor(i);
				}
			}
			m_toWpFit.SetActive(false);
			// target UI
			m_wpTargetYesNo[0].SetActive(false);
			m_wpTargetYesNo[1].SetActive(true);
			// Set SlotUnit
			foreach (SlotUnit val in m_wpTargetEnchant)
			{
				val.CoverSlot(false); 
			}
			
		}
	}
	
	/// <summary>
	/// Opens the weapon detail view for a held row; -1 does nothing.
	/// </summary>
	public void OnEquipHold(int a_id)
	{ 
		if(a_id == -1)
			return;

		m_weaponDetailManager.loadDetail(WeaponManager.Ins.GetWeapon(a_id));
		// The detail view closes back to this equip panel through m_goBackCardEquip.
		m_weaponDetailManager.SetCloseTo(m_goBackCardEquip);
		m_mainTrigger.OpenWeapon();
		m_weaponTrigger.OpenWeaponDelay();
	}
	
	/// <summary>
	/// Colors a target stat against the from stat at the same index: red when the from stat is
	/// higher, green when lower, white otherwise.
	/// </summary>
	private void UpdateToWpColor(int a_index)
	{
		switch (m_fromWpStat[a_index].Number.CompareTo(m_toWpStat[a_index].Number))
		{
				case 1: m_toWpStat[a_index].Color = Color.red; break;
				case -1: m_toWpStat[a_index].Color = Color.green; break;
				default: m_toWpStat[a_index].Color = Color.white; break;
		}
	}
	#endregion
	#region 發光相關
	/// <summary>
	/// Resets the glow selection, returns to the slot list and labels each slot button from the
	/// card's stored choices and rank.
	/// </summary>
	public void ApplyGlow()
	{
		m_glow_cur_index	= 0;
		m_glow_cur_select	= 0;

		// Shows the slot list and hides the option list before the labels are refreshed.
		OnGlowBackClick();
		
		// Apply index icons
		for (int i = 0; i < m_glowIndexBtn.Length; i++)
		{
			// Slots beyond the glow array are treated as never set.
			if (i < m_curPacket.glow.Length)
			{
				// A stored -1 counts as not chosen: the slot is enabled only below the card's rank
				// and shows the default marker, white when open and gray when locked.
				if (m_curPacket.glow[i] == -1)
				{
					// After select all but not select any 
					m_glowIndexBtn[i].isEnabled			= i < m_curPacket.rank; // use grey sprite
					// The label text is set even though the label is hidden here.
					m_glowIndexLabel[i].text			= m_glowDefaultBtnMsg.Name;
					m_glowIndexLabel[i].gameObject.SetActive(false);  
					m_glowIndexSprite[i].gameObject.SetActive(true);  
					m_glowIndexSprite[i].color			= i < m_curPacket.rank ? Color.white : Color.gray;
				}
				else
				{
					// Complete index
					m_glowIndexBtn[i].isEnabled			= true;
					// Templates are keyed one-based, so slot i uses template i + 1 and the stored
					// option index.
					m_glowIndexLabel[i].text			= GetGlowEffectString(i + 1, m_curPacket.glow[i]); // use string
					m_glowIndexLabel[i].gameObject.SetActive(true); 
					m_glowIndexSprite[i].gameObject.SetActive(false);  
				}
			}
			else
			{
				// Not Inited index
				m_glowIndexBtn[i].isEnabled			= i < m_curPacket.rank;
				m_glowIndexLabel[i].text			= m_glowDefaultBtnMsg.Name;
				m_glowIndexLabel[i].gameObject.SetActive(false);  
				m_glowIndexSprite[i].gameObject.SetActive(true);  
				m_glowIndexSprite[i].color			= i < m_curPacket.rank ? Color.white : Color.gray;
			}
		}
	}

	/// <summary>
	/// Opens a slot's option list; a_index is one-based text, so "2" edits slot 1.
	/// </summary>
	public void OnGlowIndexChanged(string a_index)
	{
		int index = Convert.ToInt32(a_index);

		// Stored zero-based to index the card's glow array and effect list.
		m_glow_cur_index	= index - 1;

		// Switches views and disables the apply button until an option is picked.
		m_glowIndexRoot.SetActive(false);
		m_glowSelectRoot.SetActive(true);
		m_glowClickBtn.isEnabled= false;
		// Cost grows with slot number: slot 2 costs twice GLOW_TO_COST.
		m_glowCost.Number		= index * Define.GLOW_TO_COST;
		// The cost blinks only when game coin is short.
		foreach (var val in m_glowCost_tween)
		{
			val.enabled			= !UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, m_glowCost.Number);
			val.value			= Color.white;
		}
		
		// Clear
		for (int i = 0; i < m_glowSelectBtn.Count; i++)
		{
			// Option buttons from a previously opened slot are destroyed before rebuilding.
			GameObject.Destroy(m_glowSelectBtn[i].gameObject);
		}
		m_glowSelectBtn.Clear();

		// Apply
		CardGlowTemplate template = DataManager.instance.GetStorage<CardGlowTemplateStorage>().GetAt(index);
		// One button per option of the template, spaced 70 units downward.
		for (int i = 0; i < template.m_glows.Count; i++)
		{
			GameObject 	go		= Instantiate(m_glowItemPrefab) as GameObject;
			go.transform.parent	= m_glowView.transform;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.up * (-70f * i);
			// The object name carries the option index, read back as the click parameter.
			go.transform.name		= i.ToString();

			UILabel label			= go.GetComponentInChildren<UILabel>();
			label.text				= GetGlowEffectString(index, i);
			UIButton btn			= go.GetComponentInChildren<UIButton>();
			EventDelegate onChange	= new EventDelegate(this, "OnGlowSelectChanged");
			// The name is read at click time and passed as the string argument of
			// OnGlowSelectChanged.
			EventDelegate.Parameter param = new EventDelegate.Parameter(go.transform, "name");
			onChange.parameters.SetValue(param, 0);
			EventDelegate.Add(btn.onClick, onChange);
			m_glowSelectBtn.Add(btn);
		}
	}

	/// <summary>
	/// Records the chosen option, enables apply when coin is enough, and tints the chosen button.
	/// </summary>
	public void OnGlowSelectChanged(string a_index)
	{
		int index = Convert.ToInt32(a_index);
		m_glow_cur_select		= index;

		foreach (var val in m_glowCost_tween)
		{
			val.enabled			= !UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, m_glowCost.Number);
			val.value			= Color.white;
		}
		// The apply button depends only on coin here; the same-choice check happens in
		// OnGlowClick.
		m_glowClickBtn.isEnabled= UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, m_glowCost.Number);

		for (int i = 0; i < m_glowSelectBtn.Count; i++)
		{
			// Only the chosen button gets m_glowColor; others return to white.
			m_glowSelectBtn[i].defaultColor = (i == index ? m_glowColor : Color.white);
		}
	}

	/// <summary>
	/// Returns to the slot list; also called by ApplyGlow as its reset.
	/// </summary>
	public void OnGlowBackClick()
	{
		m_glowIndexRoot.SetActive(true);
		m_glowSelectRoot.SetActive(false);
		m_glowClickBtn.isEnabled	= false;
	}

	/// <summary>
	/// Sends the chosen slot and option to the server unless the slot already holds that option.
	/// </summary>
	public void OnGlowClick()
	{
		// Slots beyond the glow array have no stored choice, so any option is accepted.
		if (m_glow_cur_index < m_curPacket.glow.Length && m_curPacket.glow[m_glow_cur_index] == m_glow_cur_select)
		{
			WarningSystem.Instance.ShowWarningMessage(m_glow_selectSame_Msg);
			return;
		}

		CardGlowRequest request  = new CardGlowRequest();
		request.ID				 = m_curPacket.id;
		request.index			 = m_glow_cur_index; 
		request.select			 = m_glow_cur_select;
		UnityWebRequest.Instance.Post<CardGlowRequest>(request, true);

		// The effect for the slot plays without waiting for a response; it needs an entry per
		// slot.
		m_glow_effect[m_glow_cur_index].PlayEffect();
	}

	/// <summary>
	/// Builds a text like "A + 5, B + 3" from a template's option; an option index past the list
	/// gives an empty string.
	/// </summary>
	private string GetGlowEffectString(int a_index, int a_select)
	{
		CardGlowTemplate template = DataManager.instance.GetStorage<CardGlowTemplateStorage>().GetAt(a_index);
		StringBuilder SB = new StringBuilder();
		if (template.m_glows.Count > a_select)
		{
			// Each parameter adds its display name, " + ", its value and ", ", with the type cast
			// to index m_glowParamNames.
			template.m_glows[a_select].m_list.ForEach(content => 
			{
				SB.Append(m_glowParamNames[(int)content.type].Name);
				SB.Append(" + ");
				SB.Append(content.value);
				SB.Append(", ");
			});
			// Drops the final ", "; an option with no entries leaves the builder empty and nothing
			// is removed.
			if (SB.Length >= 2)
				SB.Remove(SB.Length - 2, 2);
		}
		return SB.ToString();
	}
	#endregion
	#region 流派合成相關
	/// <summary>
	/// Resets the passive skill panel: current and next descriptions, cost, progress toward the
	/// combine gap, and emptied sacrifice slots.
	/// </summary>
	private void ApplyPSkillUp()
	{
		PlayerTemplate charData 	= m_curPacket.GetPlayerTemplate();
		m_pskupIcons.LoadedBindAtlas(UICommon.generateCharAtlasByID(charData.m_iconImage), charData.m_iconImage.ToString());

		// At or past the configured maximum generation only the icon is updated and the rest keeps
		// its old content.
		if (m_curPacket.generation >= DataManager.Config.CardPSkMax)
			return;

		PassiveSkillTemplate template = m_curPacket.GetPSkillTemplate();
		// Looks up the template for the next generation; without one the panel is left half
		// updated.
		PassiveSkillTemplate nextTemplate = m_curPacket.GetPSkillTemplate(m_curPacket.generation + 1);
		if (nextTemplate == null)
			return;

		// Title 0 is the current passive, title 1 the next.
		m_pskupDesTitle[0].SetUp(template.m_desc);
		m_pskupDesTitle[1].SetUp(nextTemplate.m_desc);
		m_pskupDes.SetUp(nextTemplate.m_desc.m_category, nextTemplate.m_desc.m_commentStrTag);

		m_pskup_moneyneed.Number	= DataManager.Config.CardPSkUpCost;
		// The cost blinks when game coin is short.
		m_pskup_moneyneed_tween.enabled = !UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, m_pskup_moneyneed.Number);
		m_pskup_moneyneed_tween.value = Color.white;
		
		// Shows progress within the current gap: combinetimes 23 with a gap of 10 gives 0.3 and
		// the label "3 / 10".
		m_pskup_expSlider_tween[0].Value	= (float)(m_curPacket.combinetimes % DataManager.Config.CardPSkUpExpGap) / (float)DataManager.Config.CardPSkUpExpGap;
		m_pskup_expSlider_tween[1].Value	= 0;

		m_pskup_expLabel.text		= (m_curPacket.combinetimes % DataManager.Config.CardPSkUpExpGap).ToString() + " / " + DataManager.Config.CardPSkUpExpGap;
		m_pskup_chanceLevel.text	= "0%";

		m_pskup_this_exp.Number		= 0;
		m_pskup_this_exp_tween.enabled = false;
		m_pskup_this_exp_tween.value = Color.white;
		
		m_pskup_this_chance_tween.enabled = false;
		m_pskup_this_chance_tween.value = Color.green;

		// Disabled until sacrifices are chosen in OnPSkillSacSelectReurn.
		m_pskUpBtn.isEnabled		= false;

		// Clear Sac Icon
		for (int i = 0; i < m_pskupSacIcons.Count; i++)
		{
			// Every sacrifice slot is blanked, with levels and plus badges hidden.
			m_pskupSacIcons[i].LoadedBindAtlas(UICommon.GetNullIconDes());
			m_pskupSacLevels[i].Number		= 0;
			m_pskupSacLevels[i].gameObject.SetActive(false);

			m_pskupSacPlusies[i].Number		= 0;
			m_pskupSacPlusies[i].gameObject.SetActive(m_pskupSacPlusies[i].Number > 0);
		}
	}
	
	// To cardbag event
	public void OnPSkillSacSelect()
    {
		// Puts the card bag into outer multi-select mode, installs this panel's return and cancel
		// callbacks, then shows the bag.
		m_cardBag.m_bOuter			= false;
		m_cardBag.m_bOuterMulti		= true;
		m_cardBag.mOuterMultiClickEvent = OnPSkillSacSelectReurn;
		m_cardBag.mOuterCanelEvent	= OnPSkillSacSelectCancel;

		m_cardBag.OnEnterPanel(true);
		m_cardBag.m_cancelBtnObj.SetActive(true);
		m_cardBag.m_exitBtnObj.SetActive(false);
        // Sets the bag's required pick count to zero before starting.
        m_cardBag.m_multiNeed       = 0;

		// Passes true, 5 and the current card id to the bag's multi-select.
		m_cardBag.OuterMultiSelect(true, 5, m_curPacket.id);
		
		// Plays the card bag's own entry animation once it is set up.
		m_cardBag.m_selfAniCallback.Execute();
	}
	// From cardbag event
	public void OnPSkillSacSelectReurn(List<int> a_list)
	{
        // Copies the list so later changes to the caller's list do not reach the pending request.
        m_pskup_sac = new List<int>(a_list);

		// Accumulates exp and the chance that every sacrifice fails, one factor per card.
		int addexp = 0;
		float chance = 1;
		// Counts sacrifices of the same template or the special template; any such card guarantees
		// the upgrade.
		int sameCount = 0;
		int i = 0;
		int j = 0;
		while (i < m_pskup_sac.Count)
		{
			CardPacket card = CardManager.Ins.GetCard(m_pskup_sac[i]);
			PlayerTemplate template = card.GetPlayerTemplate();
			
			// Exp and chance tables are indexed by the sacrifice's InBorn value.
			addexp	+= DataManager.Config.CardPSkUpExpByInborn[template.m_InBorn];
			// With two sacrifices at 0.2 each, this product reaches 0.8 * 0.8 = 0.64.
			chance	*= 1 - DataManager.Config.CardPSkUpChanceByInborn[template.m_InBorn];

			if (card.template == m_curPacket.template || card.template == Define.CARD_PSKUP_SP_TEMPLATE)
				sameCount++;
			
			// Fills slot i with the sacrifice's icon, level from exp, and plus badge; there must
			// be a slot for each picked card.
			m_pskupSacIcons[i].LoadedBindAtlas(UICommon.generateCharAtlasByID(template.m_iconImage), template.m_iconImage.ToString());
			m_pskupSacLevels[i].Number		= Formula.CardLevelByExp(card.exp, template.m_InBorn);
			m_pskupSacLevels[i].gameObject.SetActive(true);
			m_pskupSacPlusies[i].Number		= card.plus;
			m_pskupSacPlusies[i].gameObject.SetActive(m_pskupSacPlusies[i].Number > 0);
			++j;
			++i;
		}
		// Clear
		for (int k = j; k < m_pskupSacIcons.Count; k++)
		{
			// Slots past the picked count are blanked.
			m_pskupSacIcons[k].LoadedBindAtlas(UICommon.GetNullIconDes());
			m_pskupSacLevels[k].Number		= 0;
			m_pskupSacLevels[k].gameObject.SetActive(false);
			m_pskupSacPlusies[k].Number		= 0;
			m_pskupSacPlusies[k].gameObject.SetActive(m_pskupSacPlusies[k].Number > 0);
		}

		// Turns the all-fail product into the chance at least one succeeds: 1 - 0.64 = 0.36, shown
		// as "36.00%".
		chance = 1 - chance;
		// 直接 100%
		if (sameCount > 0)
		{
			// Same-template sacrifices make the result certain and highlight the chance.
			m_pskup_chanceLevel.text = "100%";

			m_pskup_this_chance_tween.enabled = true;
			m_pskup_this_chance_tween.value	= Color.green;

			// The preview jumps by the same count but is capped at the maximum generation.
			PassiveSkillTemplate nextTemplate = m_curPacket.GetPSkillTemplate(Mathf.Min(DataManager.Config.CardPSkMax, m_curPacket.generation + sameCount));
			if(nextTemplate == null)
				return;
			// Warns when same-template sacrifices would push past the maximum.
			if (m_curPacket.generation + sameCount > DataManager.Config.CardPSkMax)
			    WarningSystem.Instance.ShowWarningMessage(m_pskUpOverSacMsg);

			m_pskupDesTitle[1].SetUp(nextTemplate.m_desc);
			m_pskupDes.SetUp(nextTemplate.m_desc.m_category, nextTemplate.m_desc.m_commentStrTag);
		}
		else
		{
			// Formatted with two decimals followed by a percent sign.
			m_pskup_chanceLevel.text = string.Format("{0:0.00}", (chance * 100f)) + "%";

			m_pskup_this_chance_tween.enabled = false;
			m_pskup_this_chance_tween.value	= Color.green;

			// Without same-template cards the preview only advances one generation.
			PassiveSkillTemplate nextTemplate = m_curPacket.GetPSkillTemplate(Mathf.Min(DataManager.Config.CardPSkMax, m_curPacket.generation + 1));
			if(nextTemplate == null)
				return;
			m_pskupDesTitle[1].SetUp(nextTemplate.m_desc);
			m_pskupDes.SetUp(nextTemplate.m_desc.m_category, nextTemplate.m_desc.m_commentStrTag);
		}

		// The label is capped at the gap: combinetimes 23, gap 10 and 5 added exp give "8 / 10";
		// with 9 added it shows "10 / 10".
		m_pskup_expLabel.text		= Mathf.Min(DataManager.Config.CardPSkUpExpGap, m_curPacket.combinetimes % DataManager.Config.CardPSkUpExpGap + addexp).ToString() + " / " + DataManager.Config.CardPSkUpExpGap;

		m_pskup_this_exp.Number		= addexp;
		m_pskup_this_exp_tween.enabled = addexp > 0;
		m_pskup_this_exp_tween.value = Color.white;

		// The slider value is not capped, unlike the label.
		m_pskup_expSlider_tween[1].Value = (float)(m_curPacket.combinetimes % DataManager.Config.CardPSkUpExpGap + addexp) / (float)DataManager.Config.CardPSkUpExpGap;

		// Upgrade needs at least one sacrifice and enough game coin.
		m_pskUpBtn.isEnabled		= (m_pskup_sac.Count > 0) && UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, m_pskup_moneyneed.Number);

		// Closes the picker through the same path as cancel.
		OnPSkillSacSelectCancel();
	}
	
	// From cardbag event
	public void OnPSkillSacSelectCancel()
	{
		// Restores the card bag's normal buttons and mode, removes both callbacks, and reopens the
		// passive skill panel.
		m_cardBag.m_cancelBtnObj.SetActive(false);
		m_cardBag.m_exitBtnObj.SetActive(true);
		m_cardBag.m_bOuterMulti			= false;
		m_cardBag.mOuterMultiClickEvent -= OnPSkillSacSelectReurn;
		m_cardBag.mOuterCanelEvent		-= OnPSkillSacSelectCancel;

		m_cardBag.SetState(CardBagStat.Stat_InUse);
		m_cardBag.OnEnterPanel(false);
	
		// Plays this screen's return animation before the panel is reopened.
		m_selfAniCallback.Execute();

		m_cardBag.m_functionPanel.SetActive(true);
		Open(CardInfoType.PSkillUp);
	}
	
	public void OnPSkillUpClick()
	{
		// Asks for confirmation; only the yes path reaches OnPSkillUpClickSure.
		WarningSystem.Instance.ShowWarningMessageYesNo(m_pskUpSureMsg, OnPSkillUpClickSure);
	}

	public void OnPSkillUpClickSure()
	{
		// Nothing is sent with an empty sacrifice list.
		if (m_pskup_sac.Count <= 0)
			return;

		CardPSkillUpRequest request = new CardPSkillUpRequest();
		request.ID		= m_curPacket.id;
		request.sac		= m_pskup_sac;
		// The verify value is the sum of card id and sacrifice count, converted to text and passed
		// through SecretEncrypt.Encrypt; id 40 with 3 sacrifices encrypts "43".
		request.verify	= SecretEncrypt.Encrypt((request.ID + m_pskup_sac.Count).ToString());
		UnityWebRequest.Instance.Post<CardPSkillUpRequest>(request, true);
	}

	/// <summary>
	/// Plays effects before parsing, so they run whether or not the upgrade succeeded.
	/// </summary>
	public void OnPSkillUpResponse(string jsonString)
    {
		m_pskup_effect.ForEach(content => content.PlayEffect());
		CardPSkillUpResponse resp = JsonConverter.ToObject<CardPSkillUpResponse>(jsonString);
		if (resp.success)
		{
			WarningSystem.Instance.ShowWarningMessage(m_pskUpSuccessMsg);
			// A same count of 0 or less counts as one step.
			int sameAmount = resp.same > 0 ? resp.same : 1;

			// When the reported steps reach the maximum generation, the close button's handlers
			// run and leave this screen.
			if (m_curPacket.generation + sameAmount >= DataManager.Config.CardPSkMax)
			{
				EventDelegate.Execute(m_btn_close.onClick);
			}
		}
	}
	#endregion
	#region 強化相關
	/// <summary>
	/// Resets plus state and shows the card's current and next plus with stat gains, or a maxed
	/// view once plus reaches the configured limit.
	/// </summary>
	public void ApplyPlus()
	{
		m_plus_btn.isEnabled	= false;
		// A previous sacrifice is forgotten on each apply, so the plus button stays disabled until
		// a new pick.
		m_curSac				= 0;
		m_plus_sac_exist.SetActive(false);
		PlayerTemplate template = m_curPacket.GetPlayerTemplate();
		CharAttr attr			= m_curPacket.GetCharAttr();
		// Level is derived from total exp and InBorn, and drives the next-stat preview.
		int lv					= Formula.CardLevelByExp(m_curPacket.exp, template.m_InBorn); 
		
		for (int i = 0; i < m_plus_icon.Length; i++)
		{
			m_plus_icon[i].LoadedBindAtlas(UICommon.generateCharAtlasByID(template.m_iconImage), template.m_iconImage.ToString());
		}

		// The attribute is cast to FaithDef to pick its icon.
		m_plus_attribute.LoadedBindAtlas(UICommon.GetIconDes((FaithDef)m_curPacket.attribute));

		m_plus_now_next[0].Number = m_curPacket.plus;
		m_plus_now_next[1].Number = m_curPacket.plus + 1;

		for (int i = 0; i < m_plus_cardLv.Length; i++)
		{
			m_plus_cardLv[i].Number = lv;
		}

		// At or above the plus maximum, the after-view is hidden, the before-view moves to its
		// centered slot and only current stats are shown.
		if (m_curPacket.plus >= DataManager.Config.CardPlusMax)
		{
			for (int i = 0; i < m_plus_no_more.Length; i++)
			{
				m_plus_no_more[i].SetActive(true);
			}
			m_plus_after_root.SetActive(false);

			m_plus_before_root.localPosition = m_plus_before_pos[1];

			for (int i = 0; i < 7; i++) 
			{
				if (m_fromPlusStat[i] != null)
					m_fromPlusStat[i].Number = attr.SelfAbility.Param[i];

				// Plus bonus as a whole percentage: plus 2 with a factor of 0.05 gives (int)(2 *
				// 0.05 * 100) = 10.
				if (m_fromPlusStat2[i] != null)
					m_fromPlusStat2[i].Number = (int)((float)m_curPacket.plus * DataManager.Config.CardPlusParamPct[template.m_InBorn].list[i] * 100f);
			}
		}
		else
		{			
			for (int i = 0; i < m_plus_no_more.Length; i++)
			{
				m_plus_no_more[i].SetActive(false);
			}
			m_plus_after_root.SetActive(true);
			m_plus_before_root.localPosition = m_plus_before_pos[0];
			
			// The cost table is indexed by the current plus value.
			m_plusCost.Number = DataManager.Config.CardPlusCost[(int)m_curPacket.plus];
			foreach (var val in m_plus_moneyneed_tween)
			{
				val.enabled = !UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, m_plusCost.Number);
				val.value = Color.white;
			}

			// 取得ityme id
			ItemTemplate itemTemplate = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAll().Find(content => content.m_itemType == ItemType.REFRESH_CARD);
			// The item used here is the first template of type REFRESH_CARD, the same item counted
			// by the refresh panel.
			m_plus_item_cur.Number = ItemManager.Ins.GetItemAmount(itemTemplate.ID);
			// Item need grows with the next plus value: going to plus 3 needs 3 times
			// CardPlusItemNeedAmount.
			m_plus_item_need.Number = (m_curPacket.plus + 1) * DataManager.Config.CardPlusItemNeedAmount;
			m_plus_item_icon.color = m_plus_item_cur.Number >= m_plus_item_need.Number ? Color.white : Color.gray;
			// Shows the overflow marker when 100 or more of the item are held.
			m_plus_item_over.gameObject.SetActive(ItemManager.Ins.GetItemAmount(itemTemplate.ID) >= 100);

			for (int i = 0; i < 7; i++) 
			{
				if (m_fromPlusStat[i] != null)
					m_fromPlusStat[i].Number = attr.SelfAbility.Param[i];

				if (m_fromPlusStat2[i] != null)
					m_fromPlusStat2[i].Number = (int)((float)m_curPacket.plus * DataManager.Config.CardPlusParamPct[template.m_InBorn].list[i] * 100f);

				// The preview adds the factor times the slope formula for the card's base stat and
				// level to the current self stat, truncated to an integer.
				if (m_toPlusStat[i] != null)
					m_toPlusStat[i].Number = attr.SelfAbility.Param[i] + 
						(int)(DataManager.Config.CardPlusParamPct[template.m_InBorn].list[i] * CharAttr.SlopeFormula(template.m_initAbility.Param[i], lv, template.m_growUpSlope.m_slope[i]));

				// Same percentage rule as the from side, but for plus + 1.
				if (m_toPlusStat2[i] != null)
					m_toPlusStat2[i].Number = (int)(((float)m_curPacket.plus + 1) * DataManager.Config.CardPlusParamPct[template.m_InBorn].list[i] * 100f);
			}
		}
	}
	/// <summary>
	/// Asks for confirmation; only the yes path reaches OnPlusClickSure.
	/// </summary>
	public void OnPlusClick()
	{
		WarningSystem.Instance.ShowWarningMessageYesNo(m_plus_SureMsg, OnPlusClickSure);
	}

	public void OnPlusClickSure()
	{
		// Requires a sacrifice picked through OnSelectSacBack.
		if (m_curSac <= 0)
			return;

		CardPlusRequest request = new CardPlusRequest();
		request.ID				= m_curPacket.id;
		request.Sac				= m_curSac;
		// Verify is the sum of card id and sacrifice id, converted to text and encrypted.
		request.verify			= SecretEncrypt.Encrypt((request.ID + request.Sac).ToString());
		UnityWebRequest.Instance.Post<CardPlusRequest>(request, true);
	}

	// To CardBag event
	public void OnSelectSac()
	{
		// Switches the card bag to single outer pick with this panel's pick and cancel callbacks.
		m_cardBag.m_bOuter							= true;
		m_cardBag.m_bOuterMulti						= false;
		m_cardBag.mOuterClickEvent					= OnSelectSacBack;
		m_cardBag.mOuterCanelEvent					= OnSelectSacBackToThisUI;

		m_cardBag.OnEnterPanel(true);
		m_cardBag.m_cancelBtnObj.SetActive(true);
		m_cardBag.m_exitBtnObj.SetActive(false);

		// Collects ids the bag must exclude from picking.
		List<int> bList = new List<int>();
		CardManager.Ins.GetCards().FindAll(content => 
		{
			// Excluded: this card, any card whose first weapon slot holds an id above 0, any card
			// with flag bit 8, 16 or 32 set, and the user's current card.
			return content.id == m_curPacket.id 
				|| (content.eqs.Length > 0 && content.eqs[0] > 0) 
				|| (content.flag & 8) > 0 
				|| (content.flag & 16) > 0 
				|| (content.flag & 32) > 0
                || content.id == UserProfileManager.Ins.UseCard;
		}).ForEach(content => bList.Add(content.id));
		
		// Passes the exclusion list with two false options.
		m_cardBag.SetState(CardBagStat.Stat_InUse, bList, false, false);
		// Filters the bag to cards of this card's template.
		m_cardBagFilter.Toggle(CardFilterType.Template, m_curPacket.template, true);
		// The bag's entry animation runs 0.2 seconds later via DelaySacSelect.
		Invoke("DelaySacSelect", 0.2f);
	}

	private void DelaySacSelect()
	{
		// Runs by name from Invoke, so renaming it breaks the delayed call.
		m_cardBag.m_selfAniCallback.Execute();
	}

	// From CardBag event
	public void OnSelectSacBack(CardPacket a_packet)
	{
		// A packet with id 0 or below leaves the previous sacrifice and button state unchanged,
		// but still returns.
		if (a_packet.id > 0)
		{
			// Records the sacrifice and shows its level, plus badge and attribute.
			m_curSac						= a_packet.id;
			m_plus_sac_exist.gameObject.SetActive(true);
			m_plus_sacLv.Number = Formula.CardLevelByExp(a_packet.exp, a_packet.GetPlayerTemplate().m_InBorn);
			m_plus_sacPlus.Number			= a_packet.plus;
			m_plus_sacPlus.gameObject.SetActive(m_plus_sacPlus.Number > 0);
			m_plus_sac_attribute.LoadedBindAtlas(UICommon.GetIconDes((FaithDef)a_packet.attribute));

			// The last icon slot shows the sacrifice.
			m_plus_icon[m_plus_icon.Length - 1].LoadedBindAtlas(UICommon.generateCharAtlasByID(a_packet.GetPlayerTemplate().m_iconImage), a_packet.GetPlayerTemplate().m_iconImage.ToString());

			// The button needs both enough game coin and enough plus items as shown by ApplyPlus.
			bool isEnough					= true;
			isEnough &= UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, m_plusCost.Number);
			isEnough &= m_plus_item_cur.Number >= m_plus_item_need.Number;
			m_plus_btn.isEnabled			= isEnough;
		}
		// Closes the picker by the same path as cancel.
		OnSelectSacBackToThisUI();
	}
	
	public void OnSelectSacBackToThisUI()
	{
		// Restores the card bag, removes both callbacks, plays the return animation and reopens
		// the plus panel.
		m_cardBag.m_bOuter						= false;
		m_cardBag.m_cancelBtnObj.SetActive(false);
		m_cardBag.m_exitBtnObj.SetActive(true);
		m_cardBag.mOuterClickEvent				-= OnSelectSacBack;
		m_cardBag.mOuterCanelEvent				-= OnSelectSacBackToThisUI;

		m_cardBag.SetState(CardBagStat.Stat_InUse);
		m_cardBag.OnEnterPanel(false);
		
		m_selfAniCallback.Execute();
		
		m_cardBag.m_functionPanel.SetActive(true);
		Open(CardInfoType.Plus);
	}
	
	// From Server
	public void HandlePlusResponse(string jsonString)
	{
		// The response body is not read; effect, success message and the card picture are shown
		// for any reply.
		m_plus_effect.ForEach(content => content.PlayEffect());
		WarningSystem.Instance.ShowWarningMessage(m_plus_successMsg);
		WarningSystem.Instance.ShowWarningPicture(UICommon.generateCharAtlasByID(m_curPacket.GetPlayerTemplate().m_iconImage), m_curPacket.GetPlayerTemplate().m_iconImage.ToString());
		// When the new plus value reaches the maximum, the close button's handlers run.
		if (m_curPacket.plus + 1 >= DataManager.Config.CardPlusMax)
		{
			EventDelegate.Execute(m_btn_close.onClick);
		}
	}
	#endregion
	#region 晉升相關
	/// <summary>
	/// Shows rank-up level caps, cost, stars and required items; the button needs coin, exactly
	/// capped exp and every item.
	/// </summary>
	private void ApplyRankUp()
	{
		PlayerTemplate charData 	= m_curPacket.GetPlayerTemplate();
		m_rankup_icon_from.LoadedBindAtlas(UICommon.generateCharAtlasByID(charData.m_iconImage), charData.m_iconImage.ToString());
		m_rankup_icon_to.LoadedBindAtlas(UICommon.generateCharAtlasByID(charData.m_iconImage), charData.m_iconImage.ToString());
		
		// Levels are capped in steps of 10: rank 2 shows 30 before and 40 after.
		m_rankup_lv_from[0].Number = (m_curPacket.rank + 1) * 10;
		m_rankup_lv_from[1].Number = (m_curPacket.rank + 1) * 10;

		// At maximum rank there is no cost, the button is off and both sides show the same cap.
		if (m_curPacket.rank >= Define.CARD_RANK_MAX)
		{
			m_rankup_moneyneed.Number		= 0;
			m_rankup_moneyneed.Color		= Color.white;
			m_rankup_btn.isEnabled			= false;
			m_rankup_lv_to[0].Number		= (m_curPacket.rank + 1) * 10;
			m_rankup_lv_to[1].Number		= (m_curPacket.rank + 1) * 10;
		}
		else
		{
			// The cost table is indexed by the current rank.
			m_rankup_moneyneed.Number		= DataManager.Config.CardRankUpCost[(int)m_curPacket.rank];
			foreach (var val in m_rankup_moneyneed_tween)
			{
				val.enabled = !UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, m_rankup_moneyneed.Number);
				val.value = Color.white;
			}
			m_rankup_lv_to[0].Number		= (m_curPacket.rank + 1) * 10;
			m_rankup_lv_to[1].Number		= (m_curPacket.rank + 1) * 10 + 10;
			m_rankup_btn.isEnabled			= UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, m_rankup_moneyneed.Number);
			// Exp must equal the rank gap times InBorn + 1 exactly; less or more disables the
			// button.
			m_rankup_btn.isEnabled &= m_curPacket.exp == DataManager.Config.CardRankUpGap[(int)m_curPacket.rank] * (charData.m_InBorn + 1);
		}

		// Rank 1 lights from-stars 0 and 1 and to-stars 0 to 2; both star arrays must be the same
		// length.
		for (int i = 0; i < m_rankup_from_stars.Length; i++)
		{
			m_rankup_from_stars[i].SetActive(i <= m_curPacket.rank);
			m_rankup_to_stars[i].SetActive(i <= m_curPacket.rank + 1);
		}

		// Item checks run last since they can only turn the button off.
		OnRankUpQueryItem();
	}
	/// <summary>
	/// Sends the rank-up request for the current card with no confirmation.
	/// </summary>
	public void OnRankUpClick()
	{
		CardRankUpRequest request = new CardRankUpRequest();
		request.ID = m_curPacket.id;
		UnityWebRequest.Instance.Post<CardRankUpRequest>(request, true);
	}

	public void OnRankUpResponse(string jsonString)
    {
		CardRankUpResponse resp = JsonConverter.ToObject<CardRankUpResponse>(jsonString);
		if (resp.success)
		{
			WarningSystem.Instance.ShowWarningMessage(m_rankUpSuccessMsg);
			// On success the close button's handlers run, leaving this screen.
			EventDelegate.Execute(m_btn_close.onClick);
		}
	}

	/// <summary>
	/// Fills item slots for the current rank's needs and disables the rank-up button for any
	/// shortfall; it never re-enables it, also when called from the item query event.
	/// </summary>
	public void OnRankUpQueryItem()
	{     
		int cItem = 0;
		if (m_curPacket.rank < Define.CARD_RANK_MAX)
		{
			// The need list for the rank holds pairs of item value in x and required amount in y.
			VecList need = DataManager.Config.CardRankUpNeed[(int)m_curPacket.rank];
			List<Vector2> itemList	= need.list;
			List<ItemTemplate> itemTemplates = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAll();
			for (int i = 0; i < itemList.Count; i++)
			{
				// Finds the rank-up item template whose value matches x; the first match is used.
				ItemTemplate itemTemplate = itemTemplates.Find(content => content.m_itemType == ItemType.RANK_UP && content.value == (int)itemList[i].x);
				m_rankup_item_icon[i].LoadedBindAtlas(itemTemplate.Desc);
				m_rankup_cur[i].Number	= ItemManager.Ins.GetItemAmount(itemTemplate.ID);
				m_rankup_need[i].Number	= (int)itemList[i].y;
				// Shows the overflow marker at 100 or more held.
				m_rankup_item_over[i].gameObject.SetActive(ItemManager.Ins.GetItemAmount(itemTemplate.ID) >= 100);
				
				m_rankup_item_icon[i].transform.parent.gameObject.SetActive(true);
				// A short item is half transparent and blocks the button.
				if (m_rankup_cur[i].Number < m_rankup_need[i].Number)
				{
					m_rankup_item_icon[i].Sprite.alpha		= 0.5f;
					m_rankup_btn.isEnabled					= false;
				}
				else
				{
					m_rankup_item_icon[i].Sprite.alpha		= 1;
				}
				++cItem;
			}
		}

		// Slots past the needed count are hidden, faded and zeroed; at maximum rank every slot is
		// cleared.
		for (int i = cItem; i < m_rankup_item_icon.Length; i++)
		{
			m_rankup_item_icon[i].transform.parent.gameObject.SetActive(false);
			m_rankup_item_icon[i].Sprite.alpha				= 0.5f;
			m_rankup_item_icon[i].LoadedBindAtlas(UICommon.GetNullIconDes());
			m_rankup_cur[i].Number							= 0;
			m_rankup_need[i].Number							= 0;

			m_rankup_item_over[i].gameObject.SetActive(false);
		}
	}
	#endregion
	#region 刷洗相關
	/// <summary>
	/// Shows current stats and any pending refresh roll; when a roll differs from the kept values,
	/// the accept and cancel buttons and the kept values are shown.
	/// </summary>
	public void ApplyRefresh()
	{
		CharAttr attr	= m_curPacket.GetCharAttr();
		// Set when any stat's rolled value differs from its kept value.
		bool blstat		= false;
		for (int i = 0; i < 7; i++)
		{
			m_refresh_curStat[i].Number		= attr.TotalAbility.Param[i];
            // Stats beyond the stored array are left as they were.
            if (m_curPacket.lstat.Length > i)
            {
                // Each stored value packs the rolled stat as the quotient by CARD_REFRESH_MASK and
                // the kept stat as the remainder.
                m_refresh_toStat[i].Number	    = m_curPacket.lstat[i] / Define.CARD_REFRESH_MASK;
				// Points are the rolled stat weighted per stat, truncated to an integer.
				m_refresh_toPt[i].Number		= (int)(m_curPacket.lstat[i] / Define.CARD_REFRESH_MASK * DataManager.Config.CardRefreshParamWeight[i]);
				m_refresh_keep[i].Number		= m_curPacket.lstat[i] % Define.CARD_REFRESH_MASK;
                // The kept value turns red when the roll is higher, green when lower and white
                // when equal.
                switch (m_refresh_toStat[i].Number.CompareTo(m_refresh_keep[i].Number))
                {
                    case 1: m_refresh_keep[i].Color = Color.red; break;
                    case 0: m_refresh_keep[i].Color = Color.white; break;
                    case -1: m_refresh_keep[i].Color = Color.green; break;
                    default: break;
                }
				blstat							= blstat || (m_refresh_keep[i].Number != m_refresh_toStat[i].Number);
            }
		}

		// With a pending roll the sub buttons and kept view show, otherwise the points view shows.
		foreach (var val in m_refresh_sub_btns)
		{
			val.gameObject.SetActive(blstat);
		}
		m_refresh_keep_Root.SetActive(blstat);
		m_refresh_Pt_Root.SetActive(!blstat);
		// Refreshes the item count and the roll button.
		OnRefreshQueryItem();
	}

	/// <summary>
	/// Sends a refresh roll request for the current card.
	/// </summary>
	public void OnRefreshClick()
	{
		CardRefreshRequest request = new CardRefreshRequest();
		request.ID = m_curPacket.id;
		UnityWebRequest.Instance.Post<CardRefreshRequest>(request, true);
	}

	/// <summary>
	/// Asks before discarding the roll; only yes reaches OnRefreshCancelSure.
	/// </summary>
	public void OnRefreshCancel()
	{
		WarningSystem.Instance.ShowWarningMessageYesNo(m_refresh_CancelMsg, OnRefreshCancelSure);
	}

	public void OnRefreshCancelSure()
	{
		// Sends Accept false for the current card.
		CardRefreshSelect request = new CardRefreshSelect();
		request.ID		= m_curPacket.id;
		request.Accept	= false;
		UnityWebRequest.Instance.Post<CardRefreshSelect>(request, true);
	}

	/// <summary>
	/// Asks before keeping the roll; only yes reaches OnRefreshAcceptSure.
	/// </summary>
	public void OnRefreshAccept()
	{
		WarningSystem.Instance.ShowWarningMessageYesNo(m_refresh_AcceptMsg, OnRefreshAcceptSure);
	}

	public void OnRefreshAcceptSure()
	{
		// Sends Accept true for the current card.
		CardRefreshSelect request = new CardRefreshSelect();
		request.ID		= m_curPacket.id;
		request.Accept	= true;
		UnityWebRequest.Instance.Post<CardRefreshSelect>(request, true);
	}

	public void HandleRefreshResponse(string jsonString)
	{
		// Effects play only when the response reports success.
		CardRefreshResponse resp = JsonConverter.ToObject<CardRefreshResponse>(jsonString);
		if (resp.success)
		{
			m_refresh_effect.ForEach(content => content.PlayEffect());
		}
	}

	public void OnRefreshQueryItem()
	{
        // Counts the first template of type REFRESH_CARD, the same item plus uses.
        ItemTemplate template = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAll().Find(content => content.m_itemType == ItemType.REFRESH_CARD);
        m_refresh_item_count.Number = ItemManager.Ins.GetItemAmount(template.ID);
        // Rolling is enabled while at least one item is held.
        m_refresh_btn.isEnabled = m_refresh_item_count.Number > 0;
	}
	#endregion
	#region 技能進化相關
	/// <summary>
	/// Shows active skill levels, cooldowns and descriptions before and after the next skill level,
	/// plus the matching support skill.
	/// </summary>
	private void ApplySkillUp()
	{
		// Costs and items are set first, so they update even when the level check below returns.
		OnSkillUpQueryItem();
		if (m_curPacket.sklv >= Define.CARD_RANK_MAX)
			return;

		PlayerTemplate charData 	= m_curPacket.GetPlayerTemplate();

		// Display levels are one-based: skill level 0 shows 1.
		foreach (var val in m_skup_lv_from)
		{
			val.Number					= m_curPacket.sklv + 1;
		}

		foreach (var val in m_skup_lv_to)
		{
			// The next level is capped by the cost table length plus one; with sklv 0 it is 2.
			val.Number					= Mathf.Min(m_curPacket.sklv + 1, DataManager.Config.CardSkillUpCost.Count) + 1;
		}
		
		// Active skills are indexed by display level minus one.
		m_skup_turn_from.Number		= charData.m_bind_activeSkill[m_skup_lv_from[0].Number - 1].Get().coolDownRound;
		m_skup_turn_to.Number		= charData.m_bind_activeSkill[m_skup_lv_to[0].Number - 1].Get().coolDownRound;
		
		// Title and comment both come from the next level's active skill.
		m_skup_des[0].SetUp(charData.m_bind_activeSkill[m_skup_lv_to[0].Number - 1].Get().m_desc.m_category, charData.m_bind_activeSkill[m_skup_lv_to[0].Number - 1].Get().m_desc.m_nameStrTag);
		m_skup_des[1].SetUp(charData.m_bind_activeSkill[m_skup_lv_to[0].Number - 1].Get().m_desc.m_category, charData.m_bind_activeSkill[m_skup_lv_to[0].Number - 1].Get().m_desc.m_commentStrTag);

		// The support skill is looked up by the same zero-based next index.
		PassiveSkillTemplate support = charData.GetSupportSkill(m_skup_lv_to[0].Number - 1);
		m_skup_des[2].SetUp(support.m_desc.m_category, support.m_desc.m_commentStrTag);
	}

	/// <summary>
	/// Sends a skill-up request unless the skill level has already reached the card's rank.
	/// </summary>
	public void OnSkillUpClick()
	{
		if (m_curPacket.sklv >= m_curPacket.rank)
		{
			WarningSystem.Instance.ShowWarningMessage(m_skUpRankNotEnoughMsg);
			return;
		}

		CardSkillUpRequest request = new CardSkillUpRequest();
		request.ID = m_curPacket.id;
		UnityWebRequest.Instance.Post<CardSkillUpRequest>(request, true);
	}

	public void OnSkillUpResponse(string jsonString)
    {
		CardSkillUpResponse resp = JsonConverter.ToObject<CardSkillUpResponse>(jsonString);
		if (resp.success)
		{
			// Reaching the cap shows the max message and runs the close handlers; otherwise only
			// the success message shows.
			if (m_curPacket.sklv + 1 >= Define.CARD_RANK_MAX)
			{
				WarningSystem.Instance.ShowWarningMessage(m_skUpMaxSuccessMsg);
				EventDelegate.Execute(m_btn_close.onClick);
			}
			else
			{
				WarningSystem.Instance.ShowWarningMessage(m_skUpSuccessMsg);
			}
		}
	}

	/// <summary>
	/// Sets skill-up cost and item needs; the button needs enough coin and every item.
	/// </summary>
	public void OnSkillUpQueryItem()
	{ 
		// Past the end of the cost table there is no cost, the button is off and every item slot
		// is cleared.
		if (DataManager.Config.CardSkillUpCost.Count <= m_curPacket.sklv)
		{
			m_skup_moneyneed.Number		= 0;
			m_skup_moneyneed.Color		= Color.white;
			m_skup_btn.isEnabled		= false;
			ClearSkItem(0);
			return;
		}
		// The cost table is indexed by the current skill level.
		m_skup_moneyneed.Number		= DataManager.Config.CardSkillUpCost[(int)m_curPacket.sklv];
		foreach (var val in m_skup_moneyneed_tween)
		{
			val.enabled = !UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, m_skup_moneyneed.Number);
			val.value = Color.white;
		}
		m_skup_btn.isEnabled		= UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, m_skup_moneyneed.Number);
		

		// At or past CARD_RANK_MAX the item slots are left untouched.
		if (m_curPacket.sklv >= Define.CARD_RANK_MAX)
		{
			return;
		}
		else
		{
			PlayerTemplate charData 	= m_curPacket.GetPlayerTemplate();
			// Needs are looked up by character type, then by skill level.
			VecListList need			= DataManager.Config.CardSkillUpNeed[(int)charData.m_charType];
			VecList itemVec				= need.list[(int)m_curPacket.sklv];
			List<Vector2> itemList		= itemVec.list;
			List<ItemTemplate> itemTemplates = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAll();
			int cItem = 0;
			for (int i = 0; i < itemList.Count; i++)
			{
				// Finds the skill-up item whose value matches x; y is the required amount.
				ItemTemplate itemTemplate = itemTemplates.Find(content => content.m_itemType == ItemType.SKILL_UP && content.value == (int)itemList[i].x);
				m_skup_item_icon[i].LoadedBindAtlas(itemTemplate.Desc);
				m_skup_cur[i].Number	= ItemManager.Ins.GetItemAmount(itemTemplate.ID);
				m_skup_need[i].Number	= (int)itemList[i].y;

				m_skup_item_over[i].gameObject.SetActive(ItemManager.Ins.GetItemAmount(itemTemplate.ID) >= 100);
				m_skup_item_icon[i].transform.parent.gameObject.SetActive(true);
				// A short item is faded and disables the button.
				if (m_skup_cur[i].Number < m_skup_need[i].Number)
				{
					m_skup_item_icon[i].Sprite.alpha	= 0.5f;
					m_skup_btn.isEnabled				= false;
				}
				else
				{
					m_skup_item_icon[i].Sprite.alpha	= 1;
				}
				++cItem;
			}
			// Slots past the needed count are cleared.
			ClearSkItem(cItem);
		}
	}

	/// <summary>
	/// Hides, fades and zeroes item slots from a_start to the end.
	/// </summary>
	private void ClearSkItem(int a_start)
	{
		for (int i = a_start; i < m_skup_item_icon.Length; i++)
		{
			m_skup_item_icon[i].Sprite.alpha			= 0.5f;
			m_skup_item_icon[i].LoadedBindAtlas(UICommon.GetNullIconDes());
			m_skup_item_icon[i].transform.parent.gameObject.SetActive(false);
			m_skup_cur[i].Number						= 0;
			m_skup_need[i].Number						= 0;
			m_skup_item_over[i].gameObject.SetActive(false);
		}
	}
	#endregion
	#region 訓練相關
	/// <summary>
	/// Clears any pending import before redrawing.
	/// </summary>
	private void ApplyTrain()
    {   
		m_curImportExp = 0;

		ApplyTrain2();
	}

	/// <summary>
	/// Redraws the train panel for the current pending import: soul left, target level, exp bar,
	/// stat preview and cost, and which buttons are usable.
	/// </summary>
	private void ApplyTrain2()
	{
		PlayerTemplate template 	= m_curPacket.GetPlayerTemplate();
		GameConfig config = DataManager.Config;
		// Going to rank-up is allowed only when exp exactly equals the rank gap times InBorn + 1.
		if (m_curPacket.rank < Define.CARD_RANK_MAX)
			m_train_toRankup_btn.isEnabled = (m_curPacket.exp == config.CardRankUpGap[(int)m_curPacket.rank] * (template.m_InBorn + 1));
		else
			m_train_toRankup_btn.isEnabled = false;
		
		// User Soul
		m_train_curSoul.Number	= UserProfileManager.Ins.GetCoin(CoinDef.TP) - m_curImportExp;
		// The soul slider is the shown remainder divided by the maximum.
		m_train_maxSoul.Number	= UserProfileManager.Ins.GetCoinMax(CoinDef.TP);
		m_train_SoulSlider.value = (float)m_train_curSoul.Number / (float)m_train_maxSoul.Number;
		
		m_trainIcon.LoadedBindAtlas(UICommon.generateCharAtlasByID(template.m_iconImage), template.m_iconImage.ToString());
		
		m_train_plus.Number					= m_curPacket.plus;
		m_train_plus.gameObject.SetActive(m_train_plus.Number > 0);
		// The starting level comes from stored exp only; the target level below adds the pending
		// import.
		m_train_from_Lv.Number				= Formula.CardLevelByExp(m_curPacket.exp, template.m_InBorn);
		// The next check allows training only while exp plus pending stays below the rank gap
		// times InBorn + 1.
		m_train_cur_total_exp.Number		= m_curPacket.exp + m_curImportExp;

		// count level
		m_train_btn.isEnabled				= ((m_curPacket.exp + m_curImportExp) < config.CardRankUpGap[(int)m_curPacket.rank] * (template.m_InBorn + 1));
		// Confirming needs a pending amount above 0.
		m_train_sure_btn.isEnabled			= m_curImportExp > 0;

		int targetLevel						= Formula.CardLevelByExp(m_curPacket.exp + m_curImportExp, template.m_InBorn);

		// Past the end of the level table the bar is shown as full and no more exp is needed.
		if (targetLevel >= config.CardLevelExp.Count)
		{
			m_train_btn.isEnabled			= false;
			m_train_to_lv.Number			= targetLevel;
			m_train_max_exp.Number			= m_train_cur_total_exp.Number;
			m_train_need_exp.Number			= 0;
		}
		else
		{
			m_train_to_lv.Number			= targetLevel;
			// Band width is scaled by InBorn + 1: with InBorn 1, table [100, 250] and target level
			// 1, the width is 2 * (250 - 100) = 300.
			m_train_max_exp.Number			= (template.m_InBorn + 1) * (targetLevel == 0 ? config.CardLevelExp[targetLevel] : config.CardLevelExp[targetLevel] - config.CardLevelExp[targetLevel - 1]);
			// With the same table and exp 320, need is 2 * 250 - 320 = 180, so the exp shown
			// within the level is 300 - 180 = 120.
			m_train_need_exp.Number			= ((template.m_InBorn + 1) * config.CardLevelExp[targetLevel]) - m_curPacket.exp - m_curImportExp;
		}

		// The target level is green only when it differs from the current one.
		m_train_to_lv.Color					= (m_train_to_lv.Number == m_train_from_Lv.Number) ? Color.white : Color.green;
		m_train_expLabel.text				= m_train_need_exp.Number + " / " + m_train_max_exp.Number;

		CharAttr attr = m_curPacket.GetCharAttr();
		for (int i = 0; i < 7; i++) 
		{
			if(m_train_from_stat[i]!=null)
				m_train_from_stat[i].Number		= attr.TotalAbility.Param[i];
			if(m_train_to_stat[i]!=null)
			{
				// Preview adds the slope growth at the target level minus the growth at the
				// current level to each total stat.
				m_train_to_stat[i].Number		= attr.TotalAbility.Param[i] + 
					CharAttr.SlopeFormula(0, targetLevel, template.m_growUpSlope.m_slope[i]) - 
					CharAttr.SlopeFormula(0, m_train_from_Lv.Number, template.m_growUpSlope.m_slope[i]);
				m_train_to_stat[i].Color		= (m_train_from_stat[i].Number == m_train_to_stat[i].Number ? Color.white : Color.green); 
			}
		}
		// Game coin cost is the pending amount times TP_TO_COST.
		m_train_cost.Number					= m_curImportExp * Define.TP_TO_COST;
		m_train_cost_exp.Number				= m_curImportExp;
		foreach (var val in m_train_cost_tween)
		{
			// The cost blinks when coin cannot cover at least one unit, even while the pending
			// amount is 0.
			val.enabled						= !UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, Mathf.Max(m_train_cost.Number, Define.TP_TO_COST));
			val.value						= Color.white;
		}
		foreach (var val in m_train_tp_tween)
		{
			// The soul blinks when none is left.
			val.enabled						= UserProfileManager.Ins.GetCoin(CoinDef.TP) <= 0;
			val.value						= Color.white;
		}

		// Training also needs enough coin for the current cost and some soul left.
		m_train_btn.isEnabled				&= UserProfileManager.Ins.IsCoinEnough(CoinDef.GAME, m_train_cost.Number);
		m_train_btn.isEnabled				&= m_train_curSoul.Number > 0;

		m_train_cur_level_exp.Number		= m_train_max_exp.Number - m_train_need_exp.Number;

		// At or past the level table end the first slider is full and the second empty.
		if ((m_train_from_Lv.Number) >= config.CardLevelExp.Count)
		{
			m_train_expSlider_tween[0].Value	= 1f;
			m_train_expSlider_tween[1].Value	= 0f;
		}
		else
		{
			// Same band width as above, but for the current level.
			int maxlv	= (template.m_InBorn + 1) * (m_train_from_Lv.Number == 0 ? config.CardLevelExp[m_train_from_Lv.Number] : config.CardLevelExp[m_train_from_Lv.Number] - config.CardLevelExp[m_train_from_Lv.Number - 1]);
			// Exp within the current level, removing the scaled total of the level before.
			int lv		= m_curPacket.exp - (m_train_from_Lv.Number == 0 ? 0 : (template.m_InBorn + 1) * config.CardLevelExp[m_train_from_Lv.Number - 1]);
			// Slot 0 is owned progress and slot 1 adds the pending import; slot 1 can exceed 1
			// when the import crosses a level.
			m_train_expSlider_tween[0].Value	= (float)lv / (float)maxlv;
			m_train_expSlider_tween[1].Value	= (float)(lv + m_curImportExp) / (float)maxlv;

		}
	}

	/// <summary>
	/// Training clicks are ignored until this time.
	/// </summary>
	private DateTime	m_TrainOKTime		= DateTime.MinValue;

	public void OnTrainClick()
	{
		// Clicks before m_TrainOKTime do nothing.
		if (m_TrainOKTime > TempDataManager.Ins.Now)
			return;

		// Adds what is needed for the next level, limited by the soul left.
		m_curImportExp += Mathf.Min(m_train_need_exp.Number, m_train_curSoul.Number);
		// Caps the total so its cost fits the game coin, using integer division: with a rate of 5
		// and 1000 coin the cap is 200.
		m_curImportExp = Mathf.Min(m_curImportExp * Define.TP_TO_COST, UserProfileManager.Ins.GetCoin(CoinDef.GAME)) / Define.TP_TO_COST;
		
		// Redraws with the new pending amount; nothing is sent yet.
		ApplyTrain2();
	}

	/// <summary>
	/// Sends the pending amount with the number of levels gained, then blocks training until a
	/// reply.
	/// </summary>
	public void OnTrainSure()
	{
		if (m_curImportExp > 0)
		{
			CardAddexpRequest request		= new CardAddexpRequest();
			request.ID						= m_curPacket.id;
			request.Amount					= m_curImportExp;
			// Levels gained are the shown target level minus the starting level.
			request.levelUp					= m_train_to_lv.Number - m_train_from_Lv.Number;

			// Pending is cleared before the request, so the next redraw starts from 0.
			m_curImportExp					= 0;
			m_train_sure_btn.isEnabled		= false;

			// Training stays blocked for 10 seconds unless a response shortens the wait.
			m_TrainOKTime					= TempDataManager.Ins.Now + TimeSpan.FromSeconds(10);
			UnityWebRequest.Instance.Post<CardAddexpRequest>(request, true);
		}
	}

	/// <summary>
	/// Any response unblocks training after 300 milliseconds and plays the effects.
	/// </summary>
	public void OnTrainResponse(string jsonString)
	{
		m_TrainOKTime = TempDataManager.Ins.Now + TimeSpan.FromMilliseconds(300);
		m_train_effect.ForEach(content => content.PlayEffect());
	}
	#endregion
}
