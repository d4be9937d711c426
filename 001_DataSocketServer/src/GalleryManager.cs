/*
 * Drives a four-tab card collection screen that runs in either a collection mode or an affection
 * mode, rebuilding each tab's GalleryView list either from all player templates or from the
 * gallery packets held by CardManager. Start hooks the take-reward response and the gallery query
 * event, and OnDestroy removes them along with the per-view delegates. A cell click goes from
 * GalleryUnit through GalleryView to OnBtnClick. That call either posts a reward request, whose
 * reply HandleTakeFavResponse shows, or opens a card-info or affection detail panel. Paging moves
 * only the view of m_curTab, and both modes write their mode flag into every cell's state so that
 * GalleryUnit can redraw.
 */
using UnityEngine;
using System.Collections.Generic; // List<T>

public class GalleryManager : ReuseListBoard<GalleryView, GalleryStruct>
{

    void Start() {
		WebResponseDispatcher.Register("TakeFavResponse", new ResponseCallback(HandleTakeFavResponse));
		EventDelegate.Add( CardManager.Ins.onQueryGallery, OnQueryGallery );

		Init();

		Views[0].SetActive ( true );

		UpdateMapTip ();
	}

	override public void OnDestroy()
	{
		WebResponseDispatcher.UnRegister("TakeFavResponse", new ResponseCallback(HandleTakeFavResponse));
		EventDelegate.Remove( CardManager.Ins.onQueryGallery, OnQueryGallery );

		// A new delegate built from the same method compares equal to the one added in
		// ApplyGallery or ApplyFaith, so these removals unhook those handlers.
		for (int i=0; i<TagCount; ++i) {
			ReuseViews[i].mClickEvent -=
			new GalleryView.ClickEvent(OnBtnClick);
			ReuseViews[i].mPreEvent -=
				new GalleryView.PageEvent (OnPre);
			ReuseViews[i].mNextEvent -=
				new GalleryView.PageEvent (OnNext);
		}
		m_faithObjs = null;
		m_galleryObjs = null;
		m_curPage = null;
		m_maxPage = null;
		m_curHeart = null;
		m_maxHeart = null;
		m_cardInfo = null;
		m_faithMgr = null;
		m_selfAniCallback = null;
		m_exitAniCallback = null;
		m_exitAniCallback2 = null;
		m_leftRight = null;
		m_mapTip.Clear ();
		m_mapTip = null;

		base.OnDestroy ();
	}

	override public void CustomTab(int a_index) {
		m_curTab = a_index;
		// The view's page index is zero-based, while the counter shows it one-based: a view on
		// page index 2 shows 3.
		m_curPage.Number = ReuseViews [m_curTab].m_curPage + 1;
		m_maxPage.Number = ReuseViews [m_curTab].MaxPage;

		// The left arrow is off on the first page and the right arrow is off on the last page.
		// With a single page, both arrows are off.
		m_leftRight [0].isEnabled = m_curPage.Number != 1;
		m_leftRight [1].isEnabled = m_curPage.Number != m_maxPage.Number;

		// 도감 포인트
		m_curHeart.Number = CardManager.Ins.faithSum [a_index];
		int lv;
		// Finds the smallest level from 1 where lv*100 reaches the point sum, capped at the number
		// of level names. A sum of 250 stops at lv 3, giving a maximum of 300. A sum of 0 gives
		// 100.
		for (lv=1; lv*100 < CardManager.Ins.faithSum[a_index] && lv<m_faithMgr.m_lvName.Length; ++lv);
		m_maxHeart.Number = lv * 100;
	}

	// close panel
	public void OnClosePanel()
	{
		// After ApplyGallery only the first callback is set. After ApplyFaith with an exit
		// argument, the stored exit runs first and then FaithManager.ApplyRelation.
		if (m_exitAniCallback != null) {
			m_exitAniCallback.Execute();
		}
		if (m_exitAniCallback2 != null) {
			m_exitAniCallback2.Execute();
		}
	}

	// 도감 설정 (본 도감)
	public void ApplyGallery(EventDelegate a_exit = null)
	{
		// A null argument keeps the previous exit callback, so refreshes from OnQueryGallery don't
		// lose it.
		if (a_exit != null) m_exitAniCallback = a_exit;
		// Clearing this keeps a close from collection mode from also running ApplyRelation.
		m_exitAniCallback2 = null;
		m_bFaith = false;
		foreach (GameObject go in m_faithObjs) go.SetActive(false);
		foreach (GameObject go in m_galleryObjs) go.SetActive(true);

		PlayerTemplateStorage templates = DataManager.instance.GetStorage<PlayerTemplateStorage>();
		for (int i=0; i<4; ++i) { // 속성 반복
			List<GalleryStruct> new_lst = new List<GalleryStruct>();

			templates.GetAll().ForEach(
				(PlayerTemplate content) => {
					if (content.ID != 0) {
						GalleryStruct newdata = new GalleryStruct();
						// The template ID and the type are packed into one key, so template 12
						// with type 3 gives 123. Skipping template 0 keeps every id non-zero,
						// because cells treat Id 0 as empty.
						newdata.id = content.ID * 10 + i; // template번호 + type번호
						newdata.template = content.ID;
						newdata.type = (FaithDef)i;
						new_lst.Add(newdata);
					}
				}
			);
			ReuseViews[i].Apply(new_lst);
			ReuseViews[i].ApplyState(m_bFaith);
			// These null checks stop a second subscription when the list is rebuilt by later
			// refreshes.
			if (ReuseViews[i].mClickEvent == null)
				ReuseViews[i].mClickEvent += new GalleryView.ClickEvent(OnBtnClick);
			if (ReuseViews[i].mPreEvent == null)
				ReuseViews[i].mPreEvent += new GalleryView.PageEvent(OnPre);
			if (ReuseViews[i].mNextEvent == null)
				ReuseViews[i].mNextEvent += new GalleryView.PageEvent(OnNext);
			// The tab tip lights when any owned packet of this type has maxrank above take. This
			// is the same condition that makes OnBtnClick send a take request.
			Tips[i].SetActive(
				CardManager.Ins.GetGallerys().Exists(
					(GalleryPacket content) => { return content.type == (int)i && content.maxrank > content.take; }
				)
			);
			ReuseViews[i].Page(0);
		}

		// current tab
		Tab(m_curTagIndex + "");
	}

	// 도감 설정 (애정도)
	public void ApplyFaith(EventDelegate a_exit = null)
	{
		// Both callbacks are replaced only when an exit is given, so OnQueryGallery refreshes keep
		// the pair intact.
		if (a_exit != null) {
			m_exitAniCallback = a_exit;
			m_exitAniCallback2 = new EventDelegate(m_faithMgr, "ApplyRelation");
		}
		m_bFaith = true;
		foreach (GameObject go in m_faithObjs) go.SetActive (true);
		foreach (GameObject go in m_galleryObjs) go.SetActive (false);

		for (int i=0; i<4; ++i) { // 속성 반복
			List<GalleryStruct> new_lst = new List<GalleryStruct>();

			// Only packets the player holds for this type are listed, so affection mode shows
			// acquired cards only.
			List<GalleryPacket> gallerys = CardManager.Ins.GetGallerys().FindAll(
				(GalleryPacket content) => { return content.type == i; }
			);

			foreach (GalleryPacket item in gallerys)
			{
				GalleryStruct newdata = new GalleryStruct();
				newdata.id = item.ID ();
				newdata.template = item.template;
				newdata.type = (FaithDef)item.type;
				new_lst.Add(newdata);
			}

			ReuseViews[i].Apply(new_lst);
			ReuseViews[i].ApplyState(m_bFaith);
			if (ReuseViews[i].mClickEvent == null)
				ReuseViews[i].mClickEvent += new GalleryView.ClickEvent(OnBtnClick);
			if (ReuseViews[i].mPreEvent == null)
				ReuseViews[i].mPreEvent += new GalleryView.PageEvent(OnPre);
			if (ReuseViews[i].mNextEvent == null)
				ReuseViews[i].mNextEvent += new GalleryView.PageEvent(OnNext);
			// Reward tips are hidden in affection mode.
			Tips[i].SetActive(false);
			ReuseViews[i].Page(0);
		}

		// current tab
		Tab(m_curTagIndex + "");
	}

	/// <summary>
	/// Re-runs whichever mode is current with no exit argument, so the stored close callbacks carry
	/// over.
	/// </summary>
	public void OnQueryGallery() {
		// refresh
		UpdateMapTip();
		if ( m_bFaith ) {
			ApplyFaith();
		} else {
			ApplyGallery();
		}
	}

	public void OnBtnClick(GalleryStruct a_packet)
	{
		// 도감 클릭시 행동
		if (m_bFaith == true) { // 애정도 도감
			// In affection mode the struct goes to FaithManager, and its own open animation is
			// played.
			m_faithMgr.ApplyFawn(a_packet);
			m_faithMgr.m_selfAniCallback.Execute();
		} else { // 본 도감
			// The packet is matched by both template and type, the two values packed into the
			// clicked id.
			GalleryPacket module = CardManager.Ins.GetGallerys().Find(
				(GalleryPacket content) => { return content.template == a_packet.template && content.type == (int)a_packet.type; }
			);

			// An unclaimed rank reward posts a take request. The reply is shown through
			// HandleTakeFavResponse, which Start registered under "TakeFavResponse".
			if ( module.maxrank > module.take ) { // receive
				TakeFavRequest req = new TakeFavRequest();
				req.template = (int)a_packet.template;
				req.type = (int)a_packet.type;

				UnityWebRequest.Instance.Post(req, true); // HandleTakeFavResponse
			} else { // card information popup
				PlayerTemplate playerTemplate = DataManager.instance.GetStorage<PlayerTemplateStorage> ().GetAt ((int)a_packet.template);
				// Card info opens only for released templates. It is set to return to this panel
				// through m_selfAniCallback when it closes.
				if (playerTemplate != null && playerTemplate.m_release) {
					m_cardInfo.ApplyAllInfoFromGallery( (int)a_packet.template, (int)a_packet.type );
					m_cardInfo.Open(CardInfoType.AllInfo);
					m_cardInfo.SetCloseTo( m_selfAniCallback );
					m_cardInfo.m_selfAniCallback.Execute();
				}
			}
		}
	}

	// collection page 
	public GameObject[] m_faithObjs;
	public GameObject[] m_galleryObjs;

	public UIButton[] m_leftRight;//left right

	// 도감 포인트
	public SpriteNumberEx m_curHeart; // 현재 하트 게이지
	public SpriteNumberEx m_maxHeart; // 최대 하트 게이지

	public SpriteNumberEx m_curPage; // 현재 페이지
	public SpriteNumberEx m_maxPage; // 최대 페이지

	public List<GameObject> m_mapTip;

	public CardInfoManager m_cardInfo;
	public FaithManager m_faithMgr; // 도감에서 애정도 도감으로 넘어가기 위한 작업도 수행

	// 트윈을 따로 둔 이유 : 도감 클릭시 열려야 할 창들이 몇가지 더 있는데 이런 창들이 열릴 때마다
	// onfinish 안에 로직을 포함시키면 복잡도가 증가할 수 있기 때문
	public EventDelegate m_selfAniCallback;

	public bool m_bFaith;

    public UIWarningMsg m_takefavMsg;

    /// <summary>
    /// The message body is the configured content format filled with response.value, and the shop
    /// coin icon is shown with it.
    /// </summary>
    public void HandleTakeFavResponse(string jsonString)
    {
        TakeFavResponse response = JsonConverter.ToObject<TakeFavResponse> (jsonString);

        WarningSystem.Instance.ShowWarningMessage(
            m_takefavMsg.title.Name,
            string.Format(m_takefavMsg.content.Name, response.value)
        );
        WarningSystem.Instance.ShowWarningPicture (UICommon.GetIconDes (CoinDef.SHOP));
    }

	private EventDelegate m_exitAniCallback; // 본 도감 -> Home 트윈
	private EventDelegate m_exitAniCallback2; // 애정도 도감 -> 본 도감 트윈

	/// <summary>
	/// Set by CustomTab, and read by OnNext and OnPre so that paging affects only the visible tab.
	/// </summary>
	private int m_curTab;

	/// <summary>
	/// Moves the current tab's view forward, then recomputes the counter and arrows with the same
	/// rules as CustomTab.
	/// </summary>
	public void OnNext() {
		ReuseViews[m_curTab].Page(1);
		m_curPage.Number = ReuseViews[m_curTab].m_curPage + 1;

		m_leftRight[0].isEnabled = m_curPage.Number != 1;
		m_leftRight[1].isEnabled = m_curPage.Number != m_maxPage.Number;
	}

	public void OnPre() {
		ReuseViews [m_curTab].Page (-1);
		m_curPage.Number = ReuseViews[m_curTab].m_curPage + 1;

		m_leftRight[0].isEnabled = m_curPage.Number != 1;
		m_leftRight[1].isEnabled = m_curPage.Number != m_maxPage.Number;
	}

	/// <summary>
	/// One unclaimed reward of any type turns on every map tip object together.
	/// </summary>
	private void UpdateMapTip() {
		bool bTip = CardManager.Ins.GetGallerys().Exists (
			(GalleryPacket content) => { return content.maxrank > content.take; }
		);

		m_mapTip.ForEach ( (GameObject content) => { content.SetActive(bTip); } );
	}
}

/// <summary>
/// Draws one grid cell from a GalleryStruct and its matching gallery packet, and shows either the
/// affection or the collection look depending on the state flag pushed by GalleryView.ApplyState.
/// </summary>
public class GalleryUnit : ReuseListUnit<GalleryView, GalleryStruct> {

	// cell index
	public int Id;

	public BindAtlasLoader m_icon;
	public UISprite m_frame;

	public SpriteNumberEx m_heartNum;
	public SpriteNumberEx m_starNum;

	// gray mask for unknow card
	public GameObject m_grayMask;
	// "?" image for unknow card
	public GameObject m_unknow;
	// max heart image for complete
	public GameObject m_maxMark;

	public GameObject m_heart;
	public GameObject m_star;
	public GameObject m_take;

	public SetLabelString m_raceLabe;

	public DesName[] raceNames;

	public string[] m_frameName;
	
	// state
	private bool m_bFaith; // 본 도감 | 애정도

	/// <summary>
	/// The template and the type are cached here because CustomApplyState runs later without the
	/// packet.
	/// </summary>
	private int template;
	private int attribute;
	
	void Start()
	{
		Init();
	}
	
	// override function
	protected override void CustomApply(int a_index, GalleryStruct a_packet, GalleryView a_control)
	{
		CustomApply(a_index, a_packet);
	}
	
	// override function
	protected override void CustomApply(int a_index, GalleryStruct a_packet)
	{
		// 본 도감, 애정도 공용으로 사용
		Id = a_packet.id;
		attribute = (int)a_packet.type;

		// Only types from 1 up to the array length change the frame. Type 0 leaves whatever sprite
		// the reused cell already had.
		if ((int)a_packet.type > 0
		    && (int)a_packet.type < m_frameName.Length)
			m_frame.spriteName = m_frameName [(int)a_packet.type];

		// Id 0 marks an empty cell, so everything is hidden.
		if (Id==0) { SetNull(); }
		else {
			template = a_packet.template;

			PlayerTemplate info = DataManager.instance.GetStorage<PlayerTemplateStorage>().GetAt(a_packet.template);

			// 카드 이미지
			m_icon.gameObject.SetActive (true);
			m_icon.LoadedBindAtlas (
				UICommon.generateCharAtlasByID(info.m_iconImage)
				, info.m_iconImage.ToString()
			);

			// 획득했는지 체크
			if ( CardManager.Ins.GetGallerys().Exists(
				(GalleryPacket content)=> { return content.template == template && content.type == (int)a_packet.type; }
			)) {
				GalleryPacket info1 = CardManager.Ins.GetGallerys().Find (
					(GalleryPacket content)=> { return content.template == template && content.type == (int)a_packet.type; }
				);

				// 도감 포인트
				m_heartNum.Number = Formula.RankByFaith(info1.value);
				// The stored rank is shown plus one. Maxrank 2 shows 3, and CustomApplyState
				// subtracts the 1 again.
				m_starNum.Number = info1.maxrank + 1;
				m_take.SetActive ( info1.maxrank > info1.take );
			} else {
				// An unowned card gets a star number of 0, which CustomApplyState reads as rank
				// -1. That is below CARD_RANK_MAX, so the star shows.
				m_heartNum.Number = 0;
				m_starNum.Number = 0;

				m_take.SetActive ( false );
			}

			// race
			m_raceLabe.gameObject.SetActive (true);
			m_raceLabe.SetUp (raceNames [(int)info.m_race]);
		}
	}

	// override function
	protected override void CustomApplyState(TPacketState a_state)
	{
		// bool
		if (Id==0) { SetNull (); }
		else {
			// Slot 0 of the custom state holds the mode flag that GalleryView.ApplyState writes.
			m_bFaith = a_state.bCustomState[0];
			if ( m_bFaith ) {
				m_heartNum.gameObject.SetActive(true);
				m_grayMask.SetActive(false);
				m_unknow.SetActive(false);
				m_maxMark.SetActive(false);
				m_heart.SetActive(true);
				m_star.SetActive(false);
				// The max mark shows when the heart rank equals the number of FavExp entries.
				m_maxMark.SetActive( m_heartNum.Number == DataManager.Config.FavExp.Count );
				m_take.SetActive (false);
			} else {
				PlayerTemplate info = DataManager.instance.GetStorage<PlayerTemplateStorage> ().GetAt ((int)template);

				m_heartNum.gameObject.SetActive(false);
				// The gray mask covers cards with no packet for this template and type, meaning
				// cards not yet owned.
				m_grayMask.SetActive( !CardManager.Ins.GetGallerys().Exists (
					( GalleryPacket content )=> { return content.template == template && content.type == attribute; })
				);
				m_unknow.SetActive( !info.m_release );
				m_heart.SetActive(false);
				// The star and the max mark are exclusive: the star shows below CARD_RANK_MAX, and
				// the mark shows at or above it.
				m_star.SetActive ( m_starNum.Number - 1 < Define.CARD_RANK_MAX );
				m_maxMark.SetActive( m_starNum.Number - 1 >= Define.CARD_RANK_MAX );
			}
		}
	}

	void SetNull() {
		m_icon.gameObject.SetActive (false);

		m_heartNum.gameObject.SetActive(false);
		m_grayMask.SetActive(false);
		m_unknow.SetActive(false);
		m_maxMark.SetActive(false);
		m_heart.SetActive(false);
		m_star.SetActive(false);
		m_take.SetActive (false);

		m_raceLabe.gameObject.SetActive (false);
	}

	public void OnPre () {
		m_control.OnPre ();
	}

	public void OnNext () {
		m_control.OnNext ();
	}

	public void OnBtnClick()
	{
		// Empty cells raise no click. GalleryView resolves the Id back to its struct.
		if(Id != 0)
			m_control.OnBtnClick(Id);
	}
}

[RequireComponent(typeof(BindAtlasLoader))]
public class GalleryUnitFaithIcon : MonoBehaviour {

	private BindAtlasLoader m_loader;

	public void Awake() {
		m_loader = GetComponent<BindAtlasLoader> ();
		// The icon index is the first character of the parent object's name read as a digit, so a
		// parent named "2…" loads the icon for FaithDef 2.
		int index = (transform.parent.name[0] - '0');
		m_loader.LoadedBindAtlas( UICommon.GetIconDes((FaithDef)index) );
	}

	public void OnDestroy () {
		m_loader = null;
	}
}
