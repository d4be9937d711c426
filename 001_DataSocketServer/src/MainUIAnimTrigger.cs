/*
 * Switches the main interface between pages by writing one Animator integer named UIPage, and
 * tracks the current and previous page. Most Open methods go through OpenPage, which sets the
 * animator value and moves the current page into the last page; OpenShop and BackToLastPage add
 * their own rules. The current page is static and shared by all instances, while the last page and
 * the first-open flag belong to each instance.
 */
using UnityEngine;

public class MainUIAnimTrigger : MonoBehaviour {
	/// <summary>
	/// Order matters: each value is cast to int for the animator, so MAIN_MENU is 0 and SHOP is 1,
	/// matching the literals in BackToMainMenu and OpenShop; inserting a value shifts every later
	/// page.
	/// </summary>
	public enum UIPage {
		MAIN_MENU,
		SHOP,
		CARD_INFO,
		FRIEND,
		MAILBOX,
		SETTINGS,
		GATE,
		WEAPON,
		BAG,
		DAILY,
		MISSION,
		DRAWCARD,
		PARTY,
		ANNOUNCEMENT,
		CARDBAG,
		STAGE,
		GALLERY,
		FAITH,
		GARDEN,
		GARDENUP,
		COMBINE,
		PLAYGROUND,
		CARDBAG2,
		HELP,
		CLAN,
		CLAN_CREATE,
	}
	public Animator m_anim;
	//君麻吕獲得頁面需要一個全域的強制XDTweener的觸發(透過程式碼點擊元件暫時也不方便)
	public static UITweener m_syncTween = null;
	static UIPage m_curPage;
	public static UIPage CurPage {
		get {
			return m_curPage;
		}
	}
	UIPage m_lastPage;

    //第一次進主介面初始化用
    private bool m_bInit = false;

	public void Awake(){
		if( m_syncTween == null ){
			m_syncTween = transform.FindChild("TweenSync").GetComponent<UITweener>();
		}
	}

	public void Start () {
	}

	void OnDestroy(){
		m_anim = null;
		if( m_syncTween != null ){
			m_syncTween.onFinished.Clear();
			m_syncTween = null;
		}
	}

    public void FinishInit()
    {
        m_anim.Rebind();
    }
	
	public void BackToMainMenu(){
		m_anim.SetInteger("UIPage", 0);
		m_lastPage = m_curPage;
		m_curPage = UIPage.MAIN_MENU;
	}

	public void BackToLastPage(){
		if(m_lastPage != m_curPage)
			this.Invoke("BackToPage", m_lastPage, 0.5f);

		BackToMainMenu();
	}
	
	public void BackToPage(UIPage a_page){
		m_anim.SetInteger("UIPage", (int)a_page);
		m_lastPage = m_curPage;
		m_curPage = a_page;
	}
	
	public void OpenPage(UIPage a_page){
		m_anim.SetInteger("UIPage", (int)a_page);
		m_lastPage = m_curPage;
		m_curPage = a_page;
	}

	public void OpenFriend(){
		OpenPage(UIPage.FRIEND);
	}

	public void OpenMailBox(){
		OpenPage(UIPage.MAILBOX);
	}

	public void OpenSettings(){
		OpenPage(UIPage.SETTINGS);
	}

	public void OpenAnnouncement(){
		OpenPage(UIPage.ANNOUNCEMENT);
	}

	public void OpenCardBag(){
		OpenPage(UIPage.CARDBAG);
	}

    public void OpenCardBag2()
    {
        OpenPage(UIPage.CARDBAG2);
    }

	public void OpenShop(){
		m_anim.SetInteger("UIPage", 1); // UIPage.SHOP
		// Reopening the shop while it shows keeps the last page, so going back still reaches the
		// page before the shop.
		if(m_curPage != UIPage.SHOP){
			m_lastPage = m_curPage;
			m_curPage = UIPage.SHOP;
		}
	}

	public void OpenCardInfo(){
		OpenPage(UIPage.CARD_INFO);
	}

	public void OpenGate(){
		OpenPage(UIPage.GATE);
	}

	public void OpenWeapon(){
		OpenPage(UIPage.WEAPON);
	}

	public void OpenBag(){
		OpenPage(UIPage.BAG);
	}

	public void OpenDaily(){
		OpenPage(UIPage.DAILY);
	}

	public void OpenMission(){
		OpenPage(UIPage.MISSION);
	}
	
	public void OpenDrawCard(){
		OpenPage(UIPage.DRAWCARD);
	}
	
	public void OpenParty(){
		OpenPage(UIPage.PARTY);
	}

    public void OpenStage()
    {
        OpenPage(UIPage.STAGE);
    }

    public void OpenGallery()
    {
        OpenPage(UIPage.GALLERY);
    }

    public void OpenFaith()
    {
        OpenPage(UIPage.FAITH);
    }

    public void OpenGarden()
    {
        OpenPage(UIPage.GARDEN);
    }

    public void OpenGardenUp()
    {
        OpenPage(UIPage.GARDENUP);
    }

    public void OpenCombine()
    {
        OpenPage(UIPage.COMBINE);
    }

	public void OpenPlayGround()
	{
		OpenPage(UIPage.PLAYGROUND);
	}

	//用來支援從教學返回其他介面
	public void OpenHelp(){
		OpenPage(UIPage.HELP);
	}

	public void OpenClan(){
		// Rebinds the animator only on this instance's first clan open, before the page value is
		// set.
		if (!m_bInit) {
			FinishInit();
			m_bInit = true;
		}
		OpenPage(UIPage.CLAN);
	}

	public void OpenClanCreate(){
		if (!m_bInit) {
			FinishInit();
			m_bInit = true;
		}
		OpenPage(UIPage.CLAN_CREATE);
	}

	public void LoginAnn(){
		// Shows announcements only when the previous stage was Login.
		if(IntervalCamera.Instance.lastStageName == "Login")
			OpenAnnouncement();
	}
}
