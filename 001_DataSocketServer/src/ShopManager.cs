/*
 * Runs the shop panel: per-tab lists of enabled ShopTemplate entries, currency counters, the
 * refreshable secret tab and the purchase flow. Start subscribes to data events and the shop
 * response, and OnDestroy removes the same set. A purchase goes OnBuy, then the count window or a
 * direct call, then ChargeOK. Items paid in SHOP coin go to BillingCenter and report back through
 * HandleBilling. Other items go through DealTarget as a ShopRequest, answered by
 * HandleShopResponse.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShopManager : ReuseListBoard<ShopView,ShopTemplate>
{
	// >>>> sub panel
	public List<GameObject>	m_subObjs;

	// >>>>	pop panel
	public ShopCountChoiceWindows	m_shopCountChoice;
	/// <summary>
	/// Told through OnTab whether tab 3 is the active tab.
	/// </summary>
	public VipManager				m_vip;
	public WeaponDetailManager 		m_weaponInfo;
	public WeaponAnimatorTrigger	m_weaponTrigger;
	public MainUIAnimTrigger		m_mainUITrigger;
	public CardInfoManager			m_cardInfo;
	/// <summary>
	/// Handed to the card and weapon detail views as the target they return to when closed.
	/// </summary>
	public EventDelegate			m_selfAniCallback;

	// >>>> Number
	public	SpriteNumberEx		m_gamecoinNumber;
	/// <summary>
	/// Every entry shows the same SHOP coin balance.
	/// </summary>
	public	SpriteNumberEx[]	m_shopcoinNumber;
	public	SpriteNumberEx		m_fpNumber;
	public	SpriteNumberEx		m_curFriendNumber;
	public	SpriteNumberEx		m_maxFriendNumber;
	public	SpriteNumberEx		m_soulNumber;
	public	SpriteNumberEx		m_ironNumber;
	public	SpriteNumberEx		m_ppNumber;
	public	SpriteNumberEx 		m_guildLvNumber;
	public	SpriteTime			m_updateTime;
	public	SpriteNumberEx		m_refreshCount;
	/// <summary>
	/// Forced forward in OnQueryShopCount to match the time left until the secret reset;
	/// OnDisplaySecond copies its display value into m_updateTime.
	/// </summary>
	public	CountDown			m_updateTimeCount;
	/// <summary>
	/// Index 0 is shown while m_secret_refresh_count is under 3, index 1 while refresh items
	/// remain, and index 2 otherwise.
	/// </summary>
	public	GameObject[]		m_refreshLabel;

	// >>>>	effect
	public List<EffectPlayer>	m_secretEffect;

	// >>>>	warning
	public UIWarningMsg		m_refreshSecretNotEnoughMsg;
	public UIWarningMsg		m_refreshSecretVIPCheckMsg;
	public UIWarningMsg		m_refreshSecretItemCheckMsg;
	public UIWarningMsg		m_refreshSecretCheckMsg;

	public UIWarningMsg		m_buyNotEnoughMsg;
	public UIWarningMsg		m_buyVIPCheckMsg;
	public UIWarningMsg		m_buyVIP2CheckMsg;
	public UIWarningMsg		m_buySuccessMsg;
	public UIWarningMsg		m_buyVIPConditionFailMsg;
	public UIWarningMsg		m_buyTargetFullMsg;
	public UIWarningMsg		m_buyItemFullMsg;
	public UIWarningMsg		m_buyCardFullMsg;
	public UIWarningMsg		m_buyOnCardFullMsg;
	
	public UIWarningMsg		m_buyCashSuccessMsg;
	public UIWarningMsg		m_buyCashFailMsg;
	public UIWarningMsg		m_buyCashRankUpMsg;

	/// <summary>
	/// Template id set by OnBuy and read by ChargeOK, so a purchase must start with OnBuy.
	/// </summary>
	private int 			m_curChargeId;
	/// <summary>
	/// Both caches are taken in Load and compared later so a VIP or guild level change triggers a
	/// reload.
	/// </summary>
	private int				m_cacheVIP;
	private int				m_cacheGuildLv;
	private bool			m_bInProcess;		// >>) 買的過程，暫不受理
	/// <summary>
	/// Set by VipBuy and cleared by OnBuy; while set, ChargeOK buys exactly one and DealTarget
	/// sends bVip true.
	/// </summary>
	private bool			m_bInVipProcess;
	/// <summary>
	/// When set, OnQueryShopCount re-queries the refresh item and clears it.
	/// </summary>
	private bool			m_bNeedUpdateItemAfterSecretReset;

	/// <summary>
	/// Handlers are registered before the first load, and each is then called once so the panel
	/// shows current data without waiting for an event.
	/// </summary>
	void Start()
	{
		EventDelegate.Add( TempDataManager.Ins.onQueryShopCount, OnQueryShopCount );
		EventDelegate.Add( UserProfileManager.Ins.onSyncParam, OnParamChanged );
		EventDelegate.Add( FriendDataManager.Ins.onQuery, OnFriendChanged );
		EventDelegate.Add( ItemManager.Ins.onQueryItem, UpdateRefreshCountNumber );	// for 紅單
		EventDelegate.Add( ClanDataManager.Ins.onQueryGuild, UpdateGuildLv );

		WebResponseDispatcher.Register( "ShopResponse", HandleShopResponse );
		BillingCenter.Instance.ApplyCallBack( HandleBilling );

		Init();
		Tab("0");

		OnQueryShopCount();
		OnParamChanged();
		OnFriendChanged();
		UpdateRefreshCountNumber();
		UpdateGuildLv();
	}

	/// <summary>
	/// Undoes each subscription made in Start, detaches buy and hold from every view, and passes
	/// null to BillingCenter so it no longer calls this object.
	/// </summary>
	public override void OnDestroy()
	{
		EventDelegate.Remove( TempDataManager.Ins.onQueryShopCount, OnQueryShopCount );
		EventDelegate.Remove( UserProfileManager.Ins.onSyncParam, OnParamChanged );
		EventDelegate.Remove( FriendDataManager.Ins.onQuery, OnFriendChanged );
		EventDelegate.Remove( ItemManager.Ins.onQueryItem, UpdateRefreshCountNumber );
		EventDelegate.Remove( ClanDataManager.Ins.onQueryGuild, UpdateGuildLv );

		WebResponseDispatcher.UnRegister( "ShopResponse", HandleShopResponse );

		for( int i = 0; i < TagCount; i++ )	
		{	
			ReuseViews[i].mBuyEvent -= OnBuy;
			ReuseViews[i].mHoldEvent -= OnHold;
		}

		m_subObjs.Clear();
		m_subObjs = null;

		m_shopCountChoice	= null;
		m_vip	= null;
		m_cardInfo = null;
		m_selfAniCallback = null;

		m_soulNumber = null;
		m_ironNumber = null;
		m_updateTime = null;
		m_refreshCount = null;

		m_secretEffect.Clear();
		m_secretEffect = null;

		m_ppNumber = null;
		m_guildLvNumber = null;

		BillingCenter.Instance.ApplyCallBack( null );

		if (GlobalTimer.Ins != null)
			GlobalTimer.Ins.Remove( SyncShopCount );

		base.OnDestroy();
	}

	/// <summary>
	/// Shows only the sub panel with the tab's index and drops the purchase lock so it does not
	/// carry over to the new tab.
	/// </summary>
	public override void CustomTab(int a_index)
	{
		for( int i = 0; i < m_subObjs.Count; i++ )	
			m_subObjs[i].SetActive( i == a_index );

		m_vip.OnTab( a_index == 3 );

		m_bInProcess = false;
	}

	/// <summary>
	/// RetryBilling is called with false here; ForceRetryBilling passes true.
	/// </summary>
	public void OnEnterPanel()
	{
		m_vip.OnTab( m_curTagIndex == 3 );

		BillingCenter.Instance.RetryBilling( false );
	}

	/// <summary>
	/// VIP and guild level are cached first so later checks compare against the values these lists
	/// were built from. Tab 1 is rebuilt on each call from the templates whose IDs are in
	/// m_secretUnit. Other tabs are built once and then only refreshed with UpdateExist. Handlers
	/// are attached only when empty, so repeated loads do not subscribe twice.
	/// </summary>
	void Load()
	{
		m_cacheVIP = UserProfileManager.Ins.VIP;
		m_cacheGuildLv = ClanDataManager.Ins.Data.level;

		ShopTemplateStorage templateStorage = DataManager.instance.GetStorage<ShopTemplateStorage>();
		List<ShopTemplate> templateList = templateStorage.GetAll().FindAll( content => content.m_bEnable );

		for( int i = 0; i < TagCount; i++ )	
		{
			if( i == 1 )	// 秘商品
			{
				ReuseViews[i].Apply( templateList.FindAll( 
				                                          content => ( content.TagIndex == i
				                                              			&& TempDataManager.Ins.m_secretUnit.Contains( content.ID ) ) ) );
			}
			else 
			{
				if( ReuseViews[i].Count == 0 )	
				{
					ReuseViews[i].Apply( templateList.FindAll( content => content.TagIndex == i ) );
				}
				else	// update data
				{
					ReuseViews[i].UpdateExist();
				}
			}

			if( ReuseViews[i].mBuyEvent == null )	
			{
				ReuseViews[i].mBuyEvent += OnBuy;
			}

			if( ReuseViews[i].mHoldEvent == null )	
			{
				ReuseViews[i].mHoldEvent += OnHold;
			}

			Tips[i].SetActive( false );
		}
	}
	/// <summary>
	/// Removing before adding leaves a single pending timer at m_secret_til. ForceGo gets the
	/// interval minus the seconds left minus 2; with a 3600 s interval and 600 s left that is 2998.
	/// </summary>
	public void OnQueryShopCount()
	{
		Load();

		UpdateRefreshCountNumber();

		if (GlobalTimer.Ins != null)
		{
			GlobalTimer.Ins.Remove( SyncShopCount );
			GlobalTimer.Ins.Add( TempDataManager.Ins.m_secret_til, SyncShopCount );
		}
		m_updateTimeCount.ForceGo( m_updateTimeCount.tickIntervalSecond - 
		                          (int)( ( TempDataManager.Ins.m_secret_til - TempDataManager.Ins.Now ).TotalSeconds )  
		                          - 2 ); 
		
		if( m_bNeedUpdateItemAfterSecretReset )	
		{
			ItemTemplateStorage itemTemplateStorage = DataManager.instance.GetStorage<ItemTemplateStorage>();		
			ItemTemplate templatePacket = itemTemplateStorage.GetAll().Find( content => ( content.m_itemType == ItemType.FREE_REFRESH && content.value == (int)CoinDef.SHOP ) );
			ItemManager.Ins.QueryItem( templatePacket.ID );
			m_bNeedUpdateItemAfterSecretReset = false;
		}
	}

	/// <summary>
	/// Below 3 secret refreshes it shows the plain confirm. After that it uses a refresh item if
	/// one is owned, and otherwise needs 20 SHOP coin or shows the not-enough message. Every yes
	/// answer leads to OnRefreshSecretSure.
	/// </summary>
	public void OnRefreshSecret()
	{
		if (TempDataManager.Ins.m_secret_refresh_count >= 3)
		{
			ItemTemplateStorage itemTemplateStorage = DataManager.instance.GetStorage<ItemTemplateStorage>();
			ItemTemplate templatePacket = itemTemplateStorage.GetAll().Find( content => ( content.m_itemType == ItemType.FREE_REFRESH && content.value == (int)CoinDef.SHOP ) );

			if( ItemManager.Ins.GetItemAmount(templatePacket.ID) <= 0 )
			{
				if (UserProfileManager.Ins.IsCoinEnough( CoinDef.SHOP, 20 ))
				{
					WarningSystem.Instance.ShowWarningMessageYesNo( m_refreshSecretVIPCheckMsg,
					                                               new MessageResponse (OnRefreshSecretSure),
					                                               null );
				}
				else
				{
					WarningSystem.Instance.ShowWarningMessage( m_refreshSecretNotEnoughMsg, 
																  null );
				}
			}
			else
			{
				WarningSystem.Instance.ShowWarningMessageYesNo( m_refreshSecretItemCheckMsg,
			                                               new MessageResponse (OnRefreshSecretSure),
			                                               null );
			}
		}
		else
		{
			WarningSystem.Instance.ShowWarningMessageYesNo( m_refreshSecretCheckMsg,
		                                               new MessageResponse (OnRefreshSecretSure),
		                                               null );
		}
	}

	/// <summary>
	/// The effects play as soon as the request is posted, without waiting for its reply.
	/// </summary>
	public void OnRefreshSecretSure()
	{
		UnityWebRequest.Instance.Post( new ShopResetSecretRequest(), true );

		m_secretEffect.ForEach( content => { content.PlayEffect(); } );
	}
	public void OnDisplaySecond()	{	m_updateTime.TotalSecond = m_updateTimeCount.DisplaySecond;	}

	/// <summary>
	/// Both the countdown tick and the reset timer only ask for fresh counts; the reply arrives
	/// through onQueryShopCount and runs OnQueryShopCount.
	/// </summary>
	public void OnUpdateTimeTick()
	{
		TempDataManager.Ins.QueryShopCount( false );
	}

	public void SyncShopCount()
	{
		TempDataManager.Ins.QueryShopCount( false );
	}
	
	/// <summary>
	/// With a refresh count of 1 the counter shows 2 with label 0. From 3 on, it shows the owned
	/// refresh items with label 1, or hides the counter and shows label 2 when none are owned.
	/// </summary>
	public void UpdateRefreshCountNumber()
	{
		if( 3 > TempDataManager.Ins.m_secret_refresh_count )	
		{
			m_refreshCount.gameObject.SetActive( true );
			m_refreshCount.Number = 3 - TempDataManager.Ins.m_secret_refresh_count;
			m_refreshLabel[0].SetActive( true );
			m_refreshLabel[1].SetActive( false );
			m_refreshLabel[2].SetActive( false );
		}
		else
		{
			ItemTemplateStorage itemTemplateStorage = DataManager.instance.GetStorage<ItemTemplateStorage>();
			
			ItemTemplate templatePacket = itemTemplateStorage.GetAll().Find( content => ( content.m_itemType == ItemType.FREE_REFRESH && content.value == (int)CoinDef.SHOP ) );
			int value = ItemManager.Ins.GetItemAmount(templatePacket.ID);
			if( value > 0 )	
			{
				m_refreshCount.gameObject.SetActive( true );
				m_refreshCount.Number = value;
				m_refreshLabel[0].SetActive( false );
				m_refreshLabel[1].SetActive( true );
				m_refreshLabel[2].SetActive( false );
			}
			else	
			{
				m_refreshCount.gameObject.SetActive( false );
				m_refreshLabel[0].SetActive( false );
				m_refreshLabel[1].SetActive( false );
				m_refreshLabel[2].SetActive( true );
			}
		}
	}
	/// <summary>
	/// Reloads the lists only when VIP differs from the value cached by the last Load.
	/// </summary>
	public void OnParamChanged()
	{
		m_soulNumber.Number		= UserProfileManager.Ins.GetCoin( CoinDef.Soul );
		m_ironNumber.Number		= UserProfileManager.Ins.GetCoin( CoinDef.Iron );
		m_gamecoinNumber.Number	= UserProfileManager.Ins.GetCoin( CoinDef.GAME );
		m_ppNumber.Number		= UserProfileManager.Ins.GetCoin( CoinDef.PP );

		foreach(var x in m_shopcoinNumber)
			x.Number=UserProfileManager.Ins.GetCoin( CoinDef.SHOP );
		
		m_fpNumber.Number		= UserProfileManager.Ins.GetCoin( CoinDef.FP );
		m_maxFriendNumber.Number = Formula.MaxFriendByRank( UserProfileManager.Ins.Rank );

		if( m_cacheVIP != UserProfileManager.Ins.VIP )	
		{
			Load();
		}
	}

	/// <summary>
	/// Counts only friends whose state is 3.
	/// </summary>
	public void OnFriendChanged()
	{
		m_curFriendNumber.Number = FriendDataManager.Ins.GetFriends().FindAll( content => content.state == 3 ).Count;
	}

	/// <summary>
	/// The displayed level is the stored level plus one, so level 0 shows as 1.
	/// </summary>
	public void UpdateGuildLv()
	{
		m_guildLvNumber.Number = ClanDataManager.Ins.Data.level + 1;
		if( m_cacheGuildLv != ClanDataManager.Ins.Data.level )
		{
			Load();
		}
	}

	/// <summary>
	/// A purchase is refused once the bought count reaches the daily amount plus VIPBuyFormula of
	/// the VIP limit. For example, daily 5 with bonus 2 blocks at 7. countPacket is null when no
	/// count exists and is read only behind bHasTemplate. Items paid in SHOP coin skip the count
	/// window and buy one.
	/// </summary>
	public void OnBuy(int a_templateId)
	{
		m_curChargeId = a_templateId;

		m_bInVipProcess = false;

		// >>>> special check
		bool bHasTemplate = TempDataManager.Ins.m_shopcounts.Exists( content => ( content.templateid == m_curChargeId ) );
		ShopCountPacket countPacket = TempDataManager.Ins.m_shopcounts.Find( content => ( content.templateid == m_curChargeId ) );

		ShopTemplateStorage templateStorage = DataManager.instance.GetStorage<ShopTemplateStorage>();
		ShopTemplate template = templateStorage.GetAt( m_curChargeId );
		if( bHasTemplate && template.m_amountDay > 0 
				&& countPacket.count >= template.m_amountDay + Formula.VIPBuyFormula( template.m_vipLimit ) )	
		{
			WarningSystem.Instance.ShowWarningMessage( m_buyNotEnoughMsg, null );
		}
		else if (template.m_costType == CoinDef.SHOP)
		{
			m_shopCountChoice.m_count = 1;
			ChargeOK();
		}
		else	
		{
			// >>>> choice windows 
			m_shopCountChoice.Apply( 
			                        template, 
			                        bHasTemplate  ? countPacket.count : 0, 
			                        ChargeOK );
		}
	}

	/// <summary>
	/// Only shop entries that target an item react. Role pieces open the card info view and weapon
	/// pieces open the weapon detail; any other item type does nothing.
	/// </summary>
	public void OnHold(int a_templateId)
	{
		ShopTemplateStorage shopTemplateStorage = DataManager.instance.GetStorage<ShopTemplateStorage>();	
		ShopTemplate shopTemplate = shopTemplateStorage.GetAt( a_templateId );
		// >>>> item detail 	
		if( shopTemplate.m_targetType != ShopTargetType.Item )
			return;

		ItemTemplateStorage templateStorage = DataManager.instance.GetStorage<ItemTemplateStorage>();
		ItemTemplate itemTemplatePacket = templateStorage.GetAt( shopTemplate.m_targetValue );

		switch( itemTemplatePacket.m_itemType )	
		{
		case ItemType.ROLE_PIECE:
		{
			m_cardInfo.ApplyAllInfoFromGallery( itemTemplatePacket.values[0], 4 );
			m_cardInfo.Open( CardInfoType.AllInfo );
			m_cardInfo.SetCloseTo( m_selfAniCallback );

			m_cardInfo.m_selfAniCallback.Execute();
		}
			break;
		
		case ItemType.WEAPON_PIECE:
		{
			m_weaponInfo.LoadDetailByPiece( itemTemplatePacket );
			m_weaponInfo.SetCloseTo( m_selfAniCallback );
			m_mainUITrigger.OpenWeapon();
			m_weaponTrigger.OpenWeaponDelay();
		}
			break;
		}
	}

	/// <summary>
	/// Invoke calls by method name, so the string must match DelayVipBuy exactly.
	/// </summary>
	public void VipBuy()
	{
		m_bInVipProcess = true;

		Invoke("DelayVipBuy", 0.2f);
	}
	
	void DelayVipBuy()
	{
		WarningSystem.Instance.ShowWarningMessageYesNo( m_buyVIP2CheckMsg,
		                                               new MessageResponse( ChargeOK ),
		                                               null );
	}

	/// <summary>
	/// Uses the count chosen in the window, or 1 in the VIP flow, and stops on zero or less. Items
	/// paid in SHOP coin are billed under the config CashItem whose index equals the template ID,
	/// plus the app suffix. Other items must pass the target check before CostCheck runs, so at
	/// most one warning appears.
	/// </summary>
	public void ChargeOK()
	{
		int buyCount = m_shopCountChoice.m_count;

		if( m_bInVipProcess )
			buyCount = 1;

		if( buyCount <= 0 )	return;

		ShopTemplateStorage templateStorage = DataManager.instance.GetStorage<ShopTemplateStorage>();
		ShopTemplate st = templateStorage.GetAt( m_curChargeId );
		if( st != null )	
		{	
			if (st.m_costType == CoinDef.SHOP)	// 對帳
			{
				if( !IsTargetFull( st.m_targetType, ( st.m_targetValue + st.m_targetAdditionValue ) * buyCount ) )	
				{
					// 等話伺服器判斷 VIP 商品
					BillingCenter.Instance.BuyItem( 
					                               DataManager.Config.CashItem.Find( content => content.index == st.ID ).itemName + ApplicationInfo.GetSuffix(),
					                               st.m_costValue,
					                               st.m_targetValue + st.m_targetAdditionValue );
				}
			}
			else if( !IsTargetFull( st.m_targetType, ( st.m_targetValue + st.m_targetAdditionValue ) * buyCount )
			        && CostCheck( st.m_costType, st.m_costValue * buyCount, true ) )	
			{
				DealTarget( m_curChargeId, buyCount );
			}
		}
	}

	/// <summary>
	/// The lock rejects repeat requests until the shop response, a tab change or the 2 second
	/// Invoke clears it. verify encrypts the string of id times 2 plus count; id 10 with count 3
	/// gives "23".
	/// </summary>
	public void DealTarget( int a_id, int a_count )
	{
		if( m_bInProcess )	return;
		m_bInProcess = true;

		Invoke( "ClearInProcess", 2.0f  );
		// >>>> 要求珠寶店
		ShopRequest req = new ShopRequest();
		req.template = a_id;
		req.bVip = m_bInVipProcess;
		req.count = a_count;
		req.verify = SecretEncrypt.Encrypt( ( ( a_id * 2 ) + a_count ).ToString() );
		
		UnityWebRequest.Instance.Post( req, true );
	}

	public void OpenThirdParty()
	{
		WarningSystem.Instance.ShowWarningMessage("0", "(>.^)" );
	}

	public void ForceRetryBilling()
	{
		BillingCenter.Instance.RetryBilling( true );
	}

	void ClearInProcess()
	{
		m_bInProcess = false;
	}

	/// <summary>
	/// Any code other than BILLING_FINISH shows the failure message.
	/// </summary>
	public void HandleBilling( BillingCode a_Code, string a_Msg )
	{
		if( a_Code == BillingCode.BILLING_FINISH )	
		{
			WarningSystem.Instance.ShowWarningMessage( m_buyCashSuccessMsg, null );
		}
		else
		{
			WarningSystem.Instance.ShowWarningMessage( m_buyCashFailMsg, null );
		}
	}

	/// <summary>
	/// The lock is released whether or not the purchase succeeded; only success shows a message
	/// here.
	/// </summary>
	public void HandleShopResponse( string jsonString )	
	{
		m_bInProcess = false;

		ShopResponse res = JsonConverter.ToObject<ShopResponse>( jsonString );
		if( res.success )	
		{
			WarningSystem.Instance.ShowWarningMessage( m_buySuccessMsg, null );
		}
	}
	
	/// <summary>
	/// Coin targets count as full when TryAddCoin returns false. Card and item targets pass 1 as
	/// the extra slot needed unless the value is already owned. Gifts are never full, and an
	/// unknown type is treated as full. When full, the warning shown matches the target type.
	/// </summary>
	bool IsTargetFull( ShopTargetType a_type, int value )
	{
		bool bFull = false;

		switch( a_type )	
		{	
		case ShopTargetType.MallCoin: bFull = !UserProfileManager.Ins.TryAddCoin( CoinDef.SHOP, value ); break;
		case ShopTargetType.Coin: bFull = !UserProfileManager.Ins.TryAddCoin( CoinDef.GAME, value ); break;
		case ShopTargetType.Energy: bFull = !UserProfileManager.Ins.TryAddCoin( CoinDef.AP, value ); break;
		case ShopTargetType.Card: bFull = CardManager.Ins.IsOverCardSize( CardManager.Ins.GetCards().Exists( content => content.template == value ) ? 0 : 1 );	break;
		case ShopTargetType.Item: bFull = ItemManager.Ins.IsOverBagSize( ItemManager.Ins.GetItemAmount( value ) > 0 ? 0 : 1 );	break;
		case ShopTargetType.Gift:	break;
		case ShopTargetType.OnCard: bFull = UserProfileManager.Ins.OnCard > Define.MAX_ONCARD_DAY; break;
		default: 	Debug.LogWarning( "these type is not implement" );  bFull = true; break;
		}

		if( bFull )	
		{
			if( a_type == ShopTargetType.Card )	
			{
				WarningSystem.Instance.ShowWarningMessage( m_buyCardFullMsg, null );
			}
			else if( a_type == ShopTargetType.Item )	
			{
				WarningSystem.Instance.ShowWarningMessage( m_buyItemFullMsg, null );
			}
			else if( a_type == ShopTargetType.OnCard )	
			{
				WarningSystem.Instance.ShowWarningMessage( m_buyOnCardFullMsg, null );
			}
			else	
			{
				WarningSystem.Instance.ShowWarningMessage( m_buyTargetFullMsg, null );
			}
		}

		return bFull;
	}

	/// <summary>
	/// Returns false when the balance is short, and shows the CHARGE_FAIL message only if
	/// a_bShowWarning is set.
	/// </summary>
	public bool CostCheck( CoinDef a_type, int value, bool a_bShowWarning )
	{
		if( !UserProfileManager.Ins.IsCoinEnough( a_type, value ) )	
		{
			if( a_bShowWarning )	
			{
				WarningSystem.Instance.ShowWarningMessage( TextCategory.SystemMsg, 
				                                          "CHARGE_FAIL", 
				                                          UICommon.CurrencyNotEnough( a_type ) );
			}
			return false;
		}

		return true;
	}
}
