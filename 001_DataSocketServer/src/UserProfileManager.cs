/*
 * A single UserProfileManager holds the player's profile (m_data, persisted through the base
 * class's Load/Save) and exposes it through properties. Coin balances live in an array indexed by
 * CoinDef; each change fires the matching EventDelegate list, and Save fires them all. Capped
 * coins refill through Gernerate and the CountDown timers. HandleSync, registered in Start,
 * overwrites the profile from the server, saves it, then fires onSyncParam.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserProfileManager : ProtectDataManager<UserProfile> {

	/// <summary>
	/// A PlayerPrefs key, so the color mode is stored outside the profile file. Awake overrides
	/// whatever Load produced with this value.
	/// </summary>
	const string USE_COLOR_MODE = "USE_COLOR_MODE";
    /// <summary>
    /// These timers must be assigned before ForceSetAP/KP/PP or HandleSync run, since those call
    /// Stop or ForceGo on them.
    /// </summary>
    public CountDown apCountDown;
    public CountDown kpCountDown;
	public CountDown ppCountDown;

	public bool isLogin = false;

	[HideInInspector]
	public List<EventDelegate> onChangeGameCoin = new List<EventDelegate>();

	[HideInInspector]
	public List<EventDelegate> onChangeShopCoin = new List<EventDelegate>();

	[HideInInspector]
	public List<EventDelegate> onChangeAP = new List<EventDelegate>();

	[HideInInspector]
	public List<EventDelegate> onChangeKP = new List<EventDelegate>();

	[HideInInspector]
	public List<EventDelegate> onChangePP = new List<EventDelegate>();

	[HideInInspector]
	public List<EventDelegate> onSyncParam = new List<EventDelegate>();

	/// <summary>
	/// The first instance to wake wins. Later instances leave this untouched and never register for
	/// sync responses.
	/// </summary>
	static UserProfileManager m_instance = null;

	/// <summary>
	/// The file name and a new UserProfile are set before Load runs.
	/// </summary>
	void Awake()
	{
		if(m_instance == null)
		{
			m_instance = this;
			dataFileName = "Profile.dat"; //프로필파일명.
			m_data = new UserProfile();//프로필데이터 할당.
			
			Load();
			m_data.useColorMode = PlayerPrefs.GetInt(USE_COLOR_MODE, 0);
			Debug.Log("UserID: " + Account);
		}
	}
	
	/// <summary>
	/// Registration happens only on the singleton, so one HandleSync runs per sync response.
	/// </summary>
	void Start()
	{
		if(m_instance == this)
		{
			WebResponseDispatcher.Register("SyncParamResponse", HandleSync);
		}
	}
	
	void OnDestroy()
	{
        // Only the AP timer reference is cleared, on every instance; the KP and PP timers are left
        // as they are.
        apCountDown = null;
        if(m_instance == this)
		{
			WebResponseDispatcher.UnRegister("SyncParamResponse", HandleSync);
		}
	}

	/// <summary>
	/// Copies field by field into the existing m_data, leaving useColorMode untouched. Coins copy
	/// only where both arrays have the index: with 10 local slots and 8 incoming, slots 8 and 9
	/// keep their old values. Nothing is saved or notified.
	/// </summary>
	public override void AssignData(UserProfile data)
	{
		m_data.SVN 				= data.SVN;

		m_data.Account 			= data.Account;
		m_data.inviteCode		= data.inviteCode;

		m_data.Nickname 		= data.Nickname;
		m_data.Password 		= data.Password;
		
		m_data.Second 			= data.Second;

		m_data.Rank 			= data.Rank;
		m_data.Exp				= data.Exp;

		m_data.RoomSize			= data.RoomSize;
		m_data.BagSize			= data.BagSize;
		m_data.CardSize			= data.CardSize;
		m_data.WeaponSize		= data.WeaponSize;

		m_data.OnCard			= data.OnCard;
		m_data.VIP				= data.VIP;

		m_data.stackCharge		= data.stackCharge;
		m_data.UseCard			= data.UseCard;
		m_data.maxpayment		= data.maxpayment;

		m_data.registerDate		= data.registerDate;

		for(int i =0;i<m_data.coins.Length;++i)
		{
			if(i<data.coins.Length)
			{
				m_data.coins[i] = data.coins[i];
			}
		}

		m_data.InitVersion		= data.InitVersion;
	}




	public static UserProfileManager Ins
	{
		get{return m_instance;}
	}


	public string Account
	{
		get{return m_data.Account;}
		set{m_data.Account = value;}
	}

	public string Password
	{
		get{return m_data.Password;}
		set{m_data.Password = value;}
	}
	public string Nickname
	{
		get{return m_data.Nickname;}
		set{m_data.Nickname = value;}
	}

	public int InviteCode
	{
		get{return m_data.inviteCode;}
		set{m_data.inviteCode = value;}
	}

	public float Second
	{
		get{return m_data.Second;}
		set{m_data.Second = value;}
	}

	public string Version
	{
		get{return m_data.InitVersion;}
	}

	public int OnCard
	{
		// Whole days from today's midnight to OnCard, truncated. OnCard at noon two days ahead
		// gives 2, and a past date gives a negative count.
		get{return (int)(m_data.OnCard-TempDataManager.Ins.Now.Date).Days;}
	}

	public bool IsOnCard
	{
		// True only when OnCard is strictly after today's midnight.
		get{return m_data.OnCard>TempDataManager.Ins.Now.Date;}
	}
	
	public int VIP
	{
		get{return m_data.VIP;}
	}

	public int Exp
	{
		get{return m_data.Exp;}
	}

	public int Rank
	{
		get{return m_data.Rank;}
	}

	public int BagSize
	{
		get{return m_data.BagSize;}
	}

	public int CardSize
	{
		get{return m_data.CardSize;}
	}

	public int RoomSize
	{
		get{return m_data.RoomSize;}
	}

	public int UseCard
	{
		get{return m_data.UseCard;}
	}

	public int stackCharge
	{
		get{return m_data.stackCharge;}
	}

	public int WeaponSize
	{
		get{return m_data.WeaponSize;}
	}

	public int MaxPayment
	{
		get{return m_data.maxpayment;}
	}

	public System.DateTime RegisterDate
	{
		get{return m_data.registerDate;}
		set{m_data.registerDate = value;}
	}

	public int UserColorMode
	{
		get { return m_data.useColorMode; }
		// Every set writes to PlayerPrefs and saves it immediately.
		set { m_data.useColorMode = value; PlayerPrefs.SetInt(USE_COLOR_MODE, m_data.useColorMode); PlayerPrefs.Save(); }
	}

	public void PlusColorMode()
	{
		// Toggles 0 and 1; any other stored value maps through (v+1)%2, so 3 becomes 0.
		UserColorMode = (m_data.useColorMode + 1) % 2;
	}

	public int GetCoin(CoinDef type)
	{
		return m_data.coins[(int)(type)];
	}

	public int GetCoinMax(CoinDef type)
	{
		// TP and AP caps grow with Rank; KP and FP are fixed. Every other type, PP included,
		// returns -1, which Gernerate treats as uncapped.
		switch(type)
		{
		case CoinDef.TP:
			return Formula.MaxTPByRank(Rank);
        case CoinDef.KP:
            return Define.MaxKP;
        case CoinDef.FP:
            return Define.MaxFP;
		case CoinDef.AP:
			return Formula.MaxAPByRank(Rank);
		}
		return -1;
	}

	public bool IsCoinEnough(CoinDef type, int val)
	{
		return m_data.coins[(int)(type)]>=val;
	}


	/// <summary>
	/// How many whole times val fits into the balance: balance 25 and val 10 give 2. A val of 0 or
	/// less gives 0.
	/// </summary>
	public int CoinMod(CoinDef type, int val)
	{
		if(val>0)
		{
			return (int)(m_data.coins[(int)(type)]/val);
		}
		return 0;
	}

	/// <summary>
	/// Notifies but does not save, unlike AddCoin and ConsumeCoin by default.
	/// </summary>
	public void SetCoin(CoinDef type, int val)
	{
		m_data.coins[(int)(type)] = val;
		NotifyChangeCoin(type);
	}
	
	public void AddCoin(CoinDef type, int val, bool save = true)
	{
		// No cap or sign check here; a negative val subtracts.
		m_data.coins[(int)(type)] += val;
		NotifyChangeCoin(type);
		if(save)
			Save();
	}


	/// <summary>
	/// Only checks and never changes the balance. Just KP, FP and AP are capped here, so TP always
	/// passes. With AP at 95, a max of 100 and val 10, it returns false.
	/// </summary>
	public bool TryAddCoin(CoinDef type, int val)
	{
		int maxVal = -1;
		switch(type)
		{
            case CoinDef.KP:
                maxVal = GetCoinMax(CoinDef.KP);
                break;
            case CoinDef.FP:
                maxVal = GetCoinMax(CoinDef.FP);
                break;
			case CoinDef.AP:
				maxVal = GetCoinMax(CoinDef.AP);
				break;
		}

		if(maxVal < 0) return true;
		if(m_data.coins[(int)(type)] + val > maxVal) return false;

		return true;
	}
	
	public bool ConsumeCoin(CoinDef type, int val, bool save = true)
	{
		if(!IsCoinEnough(type, val))
			return false;

		m_data.coins[(int)(type)] -= val;
		NotifyChangeCoin(type);
		if(save)
			Save();
		return true;
	}

	/// <summary>
	/// Types without a case (TP, FP, Soul, Iron) fire no event.
	/// </summary>
	void NotifyChangeCoin(CoinDef type)
	{
		switch(type)
		{
		case CoinDef.AP:
			EventDelegate.Execute(onChangeAP);
			break;
		case CoinDef.GAME:
			EventDelegate.Execute(onChangeGameCoin);
			break;
		case CoinDef.SHOP:
			EventDelegate.Execute(onChangeShopCoin);
			break;
		case CoinDef.KP:
			EventDelegate.Execute(onChangeKP);
			break;
		case CoinDef.PP:
			EventDelegate.Execute(onChangePP);
			break;

		}
	}


	public void Gernerate(CoinDef a_type, int a_addCount, CountDown a_countDown)
	{
		// A coin with no cap (a negative max) is never full. Already at or over the max, it does
		// nothing; a balance above the cap is never lowered here.
		int max = GetCoinMax(a_type) < 0 ? int.MaxValue : GetCoinMax(a_type);
		if( GetCoin(a_type) >= max )
			return;
		
		// With AP at 98, max 100 and add 5, min(103, 100) gives 100, and the timer stops below.
		int val = System.Math.Min( GetCoin(a_type) + a_addCount, max );
		
		SetCoin( a_type, val );

		if( val >= max )
		{
			a_countDown.Stop();
		}
	}
	
	public void GenerateAP(int addCount, CountDown a_countDown )
	{
		Gernerate( CoinDef.AP, addCount, a_countDown );
	}

	public void GenerateKP(int addCount, CountDown a_countDown )
	{
		Gernerate(CoinDef.KP, addCount, a_countDown);
	}
	
	public void GeneratePP(int addCount, CountDown a_countDown )
	{
		Gernerate(CoinDef.PP, addCount, a_countDown);
	}

	/// <summary>
	/// Saves first, then runs the timer from passedSecond if below the cap, or stops it at or above
	/// the cap.
	/// </summary>
	public void ForceSetAP(int ap, int passedSecond)
	{
		SetCoin(CoinDef.AP, ap);
		Save();
		
		if(ap < GetCoinMax(CoinDef.AP))
		{
			apCountDown.ForceGo(passedSecond);
		}
		else
		{
			apCountDown.Stop();
		}
	}

	public void ForceSetKP(int kp, int passedSecond)
	{
		SetCoin(CoinDef.KP, kp);
		Save();

		if(kp < GetCoinMax(CoinDef.KP))
		{
			kpCountDown.ForceGo(passedSecond);
		}
		else
		{
			kpCountDown.Stop();
		}
	}
            
	
	public void ForceSetPP(int pp,int passedSecond)
	{
		SetCoin(CoinDef.PP, pp);
		Save();
		
		// GetCoinMax returns -1 for PP, so the second test makes the PP timer restart after every
		// call.
		if(pp < GetCoinMax(CoinDef.PP) || GetCoinMax(CoinDef.PP) < 0)
		{
			ppCountDown.ForceGo(passedSecond);
		}
		else
		{
			ppCountDown.Stop();
		}
	}

	/// <summary>
	/// After the base save, all five change lists fire. AddCoin or ConsumeCoin with save therefore
	/// fires the changed type's list twice.
	/// </summary>
	public override void Save()
	{
		base.Save ();

		EventDelegate.Execute(onChangeAP);
		EventDelegate.Execute(onChangeGameCoin);
		EventDelegate.Execute(onChangeShopCoin);
		EventDelegate.Execute(onChangeKP);
		EventDelegate.Execute(onChangePP);
	}


	/// <summary>
	/// A version mismatch triggers a sync request; its reply comes back through HandleSync, which
	/// stores the new SVN.
	/// </summary>
	public void HandleVerSync(int a_ver)
	{
		if(m_data.SVN != a_ver)
		{
			SyncParamRequest req = new SyncParamRequest();
			UnityWebRequest.Instance.Post(req, true);
		}
	}

	public void HandleSync(string jsonString)
	{
		SyncParamResponse res = JsonConverter.ToObject<SyncParamResponse>(jsonString);

		m_data.SVN 			= res.SVN;

		m_data.Rank 		= res.Rank;
		m_data.Exp 			= res.Exp;
		
		m_data.RoomSize 	= res.RoomSize;
		m_data.BagSize 		= res.BagSize;
		m_data.CardSize 	= res.CardSize;
		m_data.WeaponSize	= res.WeaponSize;

		// A failed parse sets OnCard to DateTime.MinValue, so IsOnCard becomes false.
		System.DateTime.TryParse(res.OnCard, out m_data.OnCard);

		m_data.VIP 			= res.VIP;
		m_data.stackCharge	= res.stackCharge;
		m_data.maxpayment	= res.MaxPayment;
		m_data.UseCard		= res.UseCard;

		

		m_data.coins[(int)CoinDef.AP] 	= res.AP;
		m_data.coins[(int)CoinDef.GAME] 	= res.GameCoin;
		m_data.coins[(int)CoinDef.SHOP] 	= res.ShopCoin;
		m_data.coins[(int)CoinDef.FP] = res.FP;
		m_data.coins[(int)CoinDef.TP] = res.TP;
        m_data.coins[(int)CoinDef.KP] = res.KP;
		m_data.coins[(int)CoinDef.PP] = res.PP;

		m_data.coins[(int)CoinDef.Soul] 	= res.Soul;
		m_data.coins[(int)CoinDef.Iron] 	= res.Iron;

		// Only the AP timer is stopped at its cap here; the KP and PP timers are not adjusted.
		if(m_data.coins[(int)CoinDef.AP] >= GetCoinMax(CoinDef.AP) )
			apCountDown.Stop();

		// Save fires the coin events first; onSyncParam fires after the whole profile is updated.
		Save();
		EventDelegate.Execute(onSyncParam);
	}
}
