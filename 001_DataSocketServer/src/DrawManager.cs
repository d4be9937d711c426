/*
 * Runs the card-draw screen: it picks a draw, checks cost and card space, asks for confirmation,
 * and posts a one- or ten-card request. When the server responds, it fills DrawGhost instances and
 * steps an animator-driven reveal through DrawAnimatorTrigger. Button actions go through the
 * doDraw and AfterDraw delegate lists, rebuilt before each draw so AfterDraw fires right after the
 * request is posted. Responses arrive through WebResponseDispatcher handlers registered in Start
 * and removed in OnDestroy. Reveal state lives in m_processIndex, m_maxCardRank and m_delayCardId,
 * reset by the responses and ReadyEffect and advanced by NextEffectProcess.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class DrawManager : MonoBehaviour
{
	/// <summary>
	/// Draw template id that CoinDraw copies into draw_id.
	/// </summary>
	public int m_coindrawid;
	
	/// <summary>
	/// Sent with each request and used to look up the DrawTemplate for icons; set by CoinDraw or
	/// EventDraw.
	/// </summary>
	private int draw_id;
	private int m_card;
	private List<int> card_list;
	/// <summary>
	/// Set before JudgeDraw to choose the cost multiplier, and read by NextEffectProcess and
	/// SyncEnd to choose between the single and multi reveal paths.
	/// </summary>
	private DrawNum m_type;
	/// <summary>
	/// Chooses which currency JudgeDraw checks; only COIN and SPECIAL are assigned in this class.
	/// </summary>
	private DrawType drawtype;

	public DrawAnimatorTrigger m_trigger;

	public GameObject m_forCoin;
	public GameObject m_tenForFP;
	
	public GameObject m_drawLoading;
	
	public SpriteNumberEx m_haveCoin;
	public SpriteNumberEx m_coinDrawAgain;
	public UIButton m_drawOneBtn;
	public UIButton m_drawTenBtn;
    public UIButton m_drawEventBtn;

	/// <summary>
	/// doDraw holds the request to run and AfterDraw the inspector callback for that draw; both are
	/// cleared and refilled per draw.
	/// </summary>
	private List<EventDelegate> doDraw;
	private List<EventDelegate> AfterDraw;

    public List<BindAtlasLoader> m_iconR4;
    public List<BindAtlasLoader> m_iconR3;
    /// <summary>
    /// Index 0 is shown for coin draws and 1 for event draws; index 2 is moved to m_btnPos[0] or
    /// m_btnPos[1] to match.
    /// </summary>
    public List<GameObject> m_msgNodes;
    public List<Vector3> m_btnPos;
    public UILabel m_eventTimeLabel;

	public UIWarningMsg m_drawFailNotEnoughMsg;
	public UIWarningMsg m_cardFullMsg;
	public UIWarningMsg m_drawOneMsg;
	public UIWarningMsg m_drawTenMsg;

	// Use this for initialization
	void Start ()
	{
		// InitEffect must run here, before any response can arrive, because ApplyGhost,
		// ReadyEffect and Update read the ghost and effect lists it builds.
		WebResponseDispatcher.Register("DrawOneResponse", new ResponseCallback(DrawOneResponse));
		WebResponseDispatcher.Register("DrawTenResponse", new ResponseCallback(DrawTenResponse));
        EventDelegate.Add(TempDataManager.Ins.onDrawEvent, new EventDelegate.Callback(OnUpdateDrawEvent));
        EventDelegate.Add(UserProfileManager.Ins.onSyncParam, new EventDelegate.Callback(OnUpdateCoin));
        doDraw = new List<EventDelegate>();
		AfterDraw = new List<EventDelegate>();
		card_list = new List<int>();
        InitEffect();
        OnUpdateDrawEvent();
    }
	
	public void OnDestroy()
	{
		WebResponseDispatcher.UnRegister("DrawOneResponse", new ResponseCallback(DrawOneResponse));
		WebResponseDispatcher.UnRegister("DrawTenResponse", new ResponseCallback(DrawTenResponse));
        EventDelegate.Remove(TempDataManager.Ins.onDrawEvent, new EventDelegate.Callback(OnUpdateDrawEvent));
        EventDelegate.Remove(UserProfileManager.Ins.onSyncParam, new EventDelegate.Callback(OnUpdateCoin));

        ClearAll();
		m_selfAniCallback = null;
		doDraw = null;
	    m_iconR4.Clear();
	    m_iconR4 = null;
	    m_iconR3.Clear();
	    m_iconR3 = null;
	    m_msgNodes.Clear();
	    m_msgNodes = null;
        m_eventTimeLabel = null;
    }
	 
	public void ClearAll()
	{
		m_trigger = null;
		
		m_forCoin = null;
		m_tenForFP = null;
	}
	
	public void CoinDraw()
	{
		Debug.Log("CoinDraw");
		draw_id = m_coindrawid;
		m_tenForFP.SetActive(false);
		m_forCoin.SetActive(true);

		drawtype = DrawType.COIN;
        m_haveCoin.Number = UserProfileManager.Ins.GetCoin(CoinDef.SHOP); 

        m_msgNodes[0].SetActive(true);
        m_msgNodes[1].SetActive(false);
        m_msgNodes[2].transform.localPosition = m_btnPos[0];
        UpdateCharIcon();
    }

    /// <summary>
    /// draw_id is assigned before the check, so an event id of 0 or less is stored while the panels
    /// and icons stay as they were.
    /// </summary>
    public void EventDraw()
    {
        Debug.Log("EventDraw");
        draw_id = TempDataManager.Ins.m_draw_event_id;
	    if (draw_id <= 0)
        {
            return;
        }
        m_tenForFP.SetActive(false);
        m_forCoin.SetActive(true);

        drawtype = DrawType.SPECIAL;
        m_haveCoin.Number = UserProfileManager.Ins.GetCoin(CoinDef.SHOP);

        m_msgNodes[0].SetActive(false);
        m_msgNodes[1].SetActive(true);
        m_msgNodes[2].transform.localPosition = m_btnPos[1];
        UpdateCharIcon();
    }

    /// <summary>
    /// For slot i, shows the template's i-th R4 and R3 character, or clears and hides the slot when
    /// the template has fewer ids or an id has no PlayerTemplate. Example: 2 R4 ids with 5 slots
    /// hides slots 2 to 4. The loop is bounded by m_iconR4, so m_iconR3 needs at least as many
    /// slots.
    /// </summary>
    void UpdateCharIcon()
    {
        DrawTemplateStorage storage = DataManager.instance.GetStorage<DrawTemplateStorage>();
        DrawTemplate draw = storage.GetAt(draw_id);

        // The label is only set when a template exists for draw_id.
        if (draw != null)
            m_eventTimeLabel.text = draw.m_desc;

        if (draw != null)
	    {
            PlayerTemplateStorage pltstorage = DataManager.instance.GetStorage<PlayerTemplateStorage>();
            for (int i = 0; i < m_iconR4.Count; i++)
            {
                if (draw.m_iconR4.Count > i)
                {
                    PlayerTemplate plt = pltstorage.GetAt(draw.m_iconR4[i]);
	                if (plt != null)
	                {
                        m_iconR4[i].LoadedBindAtlas(UICommon.generateCharAtlasByID(plt.m_iconImage), plt.m_iconImage.ToString());
                        m_iconR4[i].gameObject.SetActive(true);
	                }
	                else
	                {
                        m_iconR4[i].ClearSprite();
                        m_iconR4[i].gameObject.SetActive(false);
	                }
                }
	            else
	            {
                    m_iconR4[i].ClearSprite();
                    m_iconR4[i].gameObject.SetActive(false);
	            }
	            if (draw.m_iconR3.Count > i)
	            {
                    PlayerTemplate plt = pltstorage.GetAt(draw.m_iconR3[i]);
	                if (plt != null)
	                {
	                    m_iconR3[i].LoadedBindAtlas(UICommon.generateCharAtlasByID(plt.m_iconImage), plt.m_iconImage.ToString());
	                    m_iconR3[i].gameObject.SetActive(true);
	                }
	                else
	                {
	                    m_iconR3[i].ClearSprite();
                        m_iconR3[i].gameObject.SetActive(false);
	                }
	            }
	            else
	            {
	                m_iconR3[i].ClearSprite();
                    m_iconR3[i].gameObject.SetActive(false);
	            }
	        }
	    }
	}
	/// <summary>
	/// The slot number is parsed from a_name: 0 to 4 select m_iconR4, and 5 or more select m_iconR3
	/// at index minus 5, so "6" shows the second R3 character.
	/// </summary>
	public void OnHoldCharIcon(string a_name)
	{
        DrawTemplateStorage storage = DataManager.instance.GetStorage<DrawTemplateStorage>();
        DrawTemplate draw = storage.GetAt(draw_id);
        int index = Convert.ToInt32(a_name);
	    int card;
	    if (index >= 5)
	    {
	        card = draw.m_iconR3[index - 5];
	    }
	    else
	    {
	        card = draw.m_iconR4[index];
	    }
		m_allInfo.ApplyAllInfoFromGallery(card, -1);
        m_trigger.OpenHoldInfo();
	}
	
	#region request
	/// <summary>
	/// AfterDraw runs right after the request is posted, before any response, so its callback plays
	/// while the loading object is visible.
	/// </summary>
	public void DrawOneRequest()
	{
		DrawOneRequest request = new DrawOneRequest();
		
		request.drawid = draw_id;
		request.chatVer = ClanDataManager.Ins.MaxChatVer;
		
		UnityWebRequest.Instance.Post(request, true);
		
		m_type = DrawNum.ONE;
		
		m_drawLoading.SetActive(true);
		
		EventDelegate.Execute(AfterDraw);
	}
	
	public void DrawTenRequest()
	{
		DrawTenRequest request = new DrawTenRequest();
		
		request.drawid = draw_id;
		request.chatVer = ClanDataManager.Ins.MaxChatVer;
		
		UnityWebRequest.Instance.Post(request, true);
		
		m_type = DrawNum.TEN;
		
		m_drawLoading.SetActive(true);
		
		EventDelegate.Execute(AfterDraw);
	}
	
	/// <summary>
	/// m_maxCardRank is zeroed so ApplyGhost can take the highest rank of this draw only; only
	/// ghost 0 is filled.
	/// </summary>
	public void DrawOneResponse(string jsonText)
	{
		DrawOneResponse receiveData = JsonConverter.ToObject<DrawOneResponse>(jsonText);
		
		RecoverBtn();
		
		m_card = receiveData.m_card;
		m_maxCardRank = 0;
		ApplyGhost(0, m_card);
		
		ReadyEffect();
		// Invoked by method name, so renaming CloseDrawLoading silently stops the loading object
		// from closing.
		Invoke("CloseDrawLoading", 1.0f);
	}
	
	public void DrawTenResponse(string jsonText)
	{
		DrawTenResponse receiveData = JsonConverter.ToObject<DrawTenResponse>(jsonText);
		
		RecoverBtn();
		
		// ApplyGhost ignores indices at or beyond the ghost count, so extra cards in the list are
		// not revealed.
		card_list = receiveData.cardlist;
		m_maxCardRank = 0;
		for (int i = 0; i < card_list.Count; i++)
		{
			ApplyGhost(i, card_list[i]); 
		}
		
		//enter effect process
		ReadyEffect();
		Invoke("CloseDrawLoading", 1.0f);
	}
	
	public void ShowDrawTen()
	{
		m_coinDrawAgain.Number = UserProfileManager.Ins.GetCoin(CoinDef.SHOP);
	}
	
	/// <summary>
	/// The ONE branch does nothing; every other type refreshes the "draw again" coin count.
	/// </summary>
	public void SyncEnd()
	{
		if (m_type == DrawNum.ONE)
		{
			
		}
		else if (m_type == DrawNum.TEN)
		{
			ShowDrawTen();
		}
		else
		{
			ShowDrawTen();
		}
	}
	
	void CloseDrawLoading()
	{
		m_drawLoading.SetActive(false);
	}
	
	#endregion
	
	/// <summary>
	/// m_type is set first because JudgeDraw reads it to pick the cost and card-space amounts.
	/// </summary>
	public void SetDrawOne()
	{
		m_type = DrawNum.ONE;
		if(JudgeDraw() == true)
		{
			WarningSystem.Instance.ShowWarningMessageYesNo(m_drawOneMsg, SetDrawOneSure, null);
		}
	}
	
	/// <summary>
	/// Buttons are disabled so no second draw starts before the response; the response handlers
	/// re-enable them.
	/// </summary>
	void SetDrawOneSure()
	{
		DisabledBtn();
		doDraw.Clear();
		AfterDraw.Clear();
		EventDelegate.Add(doDraw, DrawOneRequest);
        EventDelegate.Add(AfterDraw, m_drawone);
        EventDelegate.Execute(doDraw);
	}
	
	public void SetDrawTen()
	{
		m_type = DrawNum.TEN;
		
		if(JudgeDraw() == true)
		{
			WarningSystem.Instance.ShowWarningMessageYesNo(m_drawTenMsg, SetDrawTenSure, null);
		}
		
	}
	
	void SetDrawTenSure()
	{
		DisabledBtn();
		doDraw.Clear();
		AfterDraw.Clear();
		
        EventDelegate.Add(doDraw, DrawTenRequest);
        EventDelegate.Add(AfterDraw, m_drawten);


        EventDelegate.Execute(doDraw);
	}
	
	/// <summary>
	/// No confirmation is shown, and the ten-card request and m_drawagain callback are used.
	/// </summary>
	public void SetDrawAgain()
	{
		m_type = DrawNum.AGAIN;
		
		if(JudgeDraw() == true)
		{
			doDraw.Clear();
			AfterDraw.Clear();
            EventDelegate.Add(doDraw, DrawTenRequest);
            EventDelegate.Add(AfterDraw, m_drawagain);
            EventDelegate.Execute(doDraw);
		}
	}
	
	
	/// <summary>
	/// Returns true only when both currency and card space suffice. ONE costs the base cost times 1
	/// and needs 1 free slot; TEN and AGAIN cost it times 9 and need 10 slots. FP draws use
	/// DRAWCOSTFP, and every other type uses DRAWCOSTSHOP. Each failure re-enables the buttons and
	/// shows its own warning.
	/// </summary>
	public bool JudgeDraw()
	{

		int drawnum;
		
		if(m_type == DrawNum.ONE)
			drawnum = 1;
		else
			drawnum = 9;  //tricky solution for recycle button
		
		if (drawtype == DrawType.COIN || drawtype == DrawType.SPECIAL)
		{
			if(UserProfileManager.Ins.IsCoinEnough(CoinDef.SHOP,(Define.DRAWCOSTSHOP*drawnum)) == false)
			{
				RecoverBtn();
				WarningMsg();
				return false;
			}
		}
		else if(drawtype == DrawType.FP)
		{
			if(UserProfileManager.Ins.IsCoinEnough(CoinDef.FP,(Define.DRAWCOSTFP*drawnum)) == false)
			{
				RecoverBtn();
				WarningMsg();
				return false;
			}
		} else {
			if(UserProfileManager.Ins.IsCoinEnough(CoinDef.SHOP,(Define.DRAWCOSTSHOP*drawnum)) == false)
			{
				RecoverBtn();
				WarningMsg();
				return false;
			}
		}
		
		int addcardnum;
		if (drawnum == 1)
			addcardnum = 1;
		else
			addcardnum = 10;
		
		if (CardManager.Ins.IsOverCardSize(addcardnum))
		{
			RecoverBtn();
			WarningSystem.Instance.ShowWarningMessage(m_cardFullMsg, null);
			return false;
		}
		
		return true;
	}
	
	
	public void WarningMsg()
	{
		WarningSystem.Instance.ShowWarningMessage(m_drawFailNotEnoughMsg, null);
	}
	
	/// <summary>
	/// Only the one and ten buttons are touched; the event button follows OnUpdateDrawEvent.
	/// </summary>
	public void RecoverBtn()
	{
		m_drawOneBtn.enabled = true;
		m_drawTenBtn.enabled = true;
	}
	
	public void DisabledBtn()
	{
		m_drawOneBtn.enabled = false;
		m_drawTenBtn.enabled = false;
	}
	
	public void OnUpdateDrawEvent()
	{
		// The event button is usable only while an event id above 0 is set, which matches
		// EventDraw's early return.
		m_drawEventBtn.isEnabled = TempDataManager.Ins.m_draw_event_id > 0;
	}

	public void OnUpdateCoin()
	{
		m_haveCoin.Number = UserProfileManager.Ins.GetCoin(CoinDef.SHOP);
		m_coinDrawAgain.Number = UserProfileManager.Ins.GetCoin(CoinDef.SHOP);
	}

#region effect
	/// <summary>
	/// Parallel to normalEffectsName: an effect id without a name at the same index is not added.
	/// </summary>
	public int[] normalEffects;
	public string[] normalEffectsName;
	public List<RankEffect> rankEffects;

	public List<BindAtlasLoader> m_icons;
	public List<GameObject> m_icons_new;
	public BindTextureLoader m_bigPic;
	public List<GameObject> m_showPic;
	public GameObject[] m_newObjs;
	public GameObject m_normalRoot;
	public GameObject m_ghostRoot;
	public GameObject m_ghostPrefab;
	public GameObject m_allInfoPrefab;
	
	private bool m_bInitEffect;
	private List<EffectItemList> m_normalList;
	/// <summary>
	/// Index r holds the "R(r+1)" child of every rank effect, so ReadyEffect can switch all effects
	/// of one rank at once.
	/// </summary>
	private List<List<GameObject>> m_normalRankList;

	private List<DrawGhost> m_ghosts;
	private CardAllInfo m_allInfo;
	
	/// <summary>
	/// Next ghost index the multi-draw reveal will examine.
	/// </summary>
	private int m_processIndex;
	private int m_delayCardId;
	private int m_maxCardRank;

	/// <summary>
	/// Applied to the big picture's parent to mirror it horizontally when the template asks for it.
	/// </summary>
	private Vector3 reverseScale = new Vector3(-1, 1, 1);
	public EventDelegate m_selfAniCallback;

	
	public List<EventDelegate> m_opencard;
	public List<EventDelegate> m_openten;
	public EventDelegate m_drawone;
	public EventDelegate m_drawten;
	public EventDelegate m_drawagain;

	
	
	void InitEffect()
	{
		// Runs once per component; later calls return at once.
		if (m_bInitEffect)
		{
			return;
		}
		m_bInitEffect = true;
		m_normalList = new List<EffectItemList>();
		for (int i = 0; i < normalEffects.Length; i++)
		{
			EffectItemList item = new EffectItemList(m_normalRoot);
			if (normalEffectsName.Length <= i)
				continue;
			item.SetName(normalEffectsName[i]);
			item.Prepare(normalEffects[i], Vector3.zero, false);
			m_normalList.Add(item);
		}
		m_normalRankList = new List<List<GameObject>>();
		// Only three rank groups exist, so a rank effect with more than three entries has no group
		// for the extra ranks.
		for (int i = 0; i < 3; i++)
		{
			m_normalRankList.Add(new List<GameObject>());
		}
		for (int i = 0; i < rankEffects.Count; i++)
		{
			RankEffect content = rankEffects[i];
			// Reuses a child already named after the effect, otherwise creates a hidden one with
			// neutral transform values.
			Transform trans = m_normalRoot.transform.FindChild(content.name);
			if (trans == null)
			{
				GameObject obj = new GameObject(content.name);
				obj.layer = m_normalRoot.layer;
				trans = obj.transform;
				trans.parent = m_normalRoot.transform;
				trans.localScale = Vector3.one;
				trans.localPosition = Vector3.zero;
				trans.localRotation = Quaternion.identity;
				obj.SetActive(false);
			}
			// Each rank gets its own hidden child; its item goes into m_normalList so Update ticks
			// it, and into the rank group so ReadyEffect can show it.
			for (int rank = 0; rank < content.m_effects.Count; rank++)
			{
				GameObject obj = new GameObject("R" + (rank + 1));
				obj.layer = m_normalRoot.layer;
				obj.transform.parent = trans;
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localRotation = Quaternion.identity;
				obj.SetActive(false);
				EffectItemList item = new EffectItemList(obj);
				item.Prepare(content.m_effects[rank], Vector3.zero, false);
				m_normalList.Add(item);
				m_normalRankList[rank].Add(obj);
			}
		}

		m_ghosts = new List<DrawGhost>();
		// Define.DRAW_MAX ghosts are created once and reused for every draw.
		for (int i = 0; i < Define.DRAW_MAX; i++)
		{
			GameObject obj = Instantiate(m_ghostPrefab) as GameObject;
			obj.name = "GHOST" + i;
			obj.transform.parent = m_ghostRoot.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.transform.localRotation = Quaternion.identity;
			m_ghosts.Add(obj.GetComponent<DrawGhost>());
		}

		// The info panel is placed as a sibling of m_normalRoot.
		GameObject allObj = Instantiate(m_allInfoPrefab) as GameObject;
		allObj.name = "AllInfo";
		allObj.transform.parent = m_normalRoot.transform.parent;
		allObj.transform.localPosition = Vector3.zero;
		allObj.transform.localScale = Vector3.one;
		allObj.transform.localRotation = Quaternion.identity;
		m_allInfo = allObj.GetComponent<CardAllInfo>();
	}
	
	/// <summary>
	/// Ticks every prepared normal and rank effect each frame, whether or not its object is active.
	/// </summary>
	void Update()
	{
		foreach (EffectItemList content in m_normalList)
		{
			content.Update();
		}
	}
	
	/// <summary>
	/// Fills ghost a_index from card a_id and keeps the matching icon slot in step; indices beyond
	/// the ghosts are ignored.
	/// </summary>
	void ApplyGhost(int a_index, int a_id)
	{
		if (m_ghosts.Count > a_index)
		{
			CardPacket cp = CardManager.Ins.GetCard(a_id);
			PlayerTemplate pt = cp.GetPlayerTemplate();
			// Ranks are stored one-based in m_InBorn: cards with 2 and 3 give m_maxCardRank 2,
			// which selects the "R3" group.
			m_maxCardRank = Mathf.Max(m_maxCardRank, pt.m_InBorn - 1);
			// A card counts as new when no gallery entry matches both its template and its
			// attribute.
			bool bNew = !CardManager.Ins.GetGallerys().Exists(
								delegate(GalleryPacket content)
							   	{
									return content.template == cp.template && content.type == cp.attribute;
							   	});
			m_ghosts[a_index].Apply(cp.id, pt, bNew);
			if (m_icons.Count > a_index)
			{
				m_icons[a_index].LoadedBindAtlas(UICommon.generateCharAtlasByID(pt.m_iconImage),
				                                 pt.m_iconImage.ToString());
				m_icons_new[a_index].SetActive(bNew);
			}
		}
	}

	/// <summary>
	/// Shows ghost 0 in the big picture and info panel, and marks only the rank picture equal to
	/// its rank as active.
	/// </summary>
	void ReadyEffect()
	{

        m_processIndex = 0;
        m_trigger.SetProcess(0);

        m_bigPic.LoadBindTexture(m_ghosts[0].Template.m_InfoImage);
	    m_bigPic.transform.parent.localScale = m_ghosts[0].Template.m_InfoReverse ? reverseScale : Vector3.one;

		for (int i = 0; i < m_showPic.Count; i++)
		{
			m_showPic[i].SetActive(i == m_ghosts[0].m_rank);
		}
		for (int i = 0; i < m_newObjs.Length; i++)
		{
			m_newObjs[i].SetActive(m_ghosts[0].isNew);
		}
		for (int i = 0; i < m_normalRankList.Count; i++)
		{
			// Activates only group m_maxCardRank: with a maximum of 1, the "R2" objects turn on
			// and the "R1" and "R3" ones turn off.
			m_normalRankList[i].ForEach(delegate(GameObject content) 
			                            {
				content.SetActive(i == m_maxCardRank);
			                            });
		}

		CardPacket cp = CardManager.Ins.GetCard(m_ghosts[0].ID);
		m_allInfo.ApplyInfoFromDrawCard(cp);
	}
	
	public void NextEffectProcess()
	{
		// Multi draws step through ghosts that are new; a single draw jumps straight to 22, the
		// step Skip also sets.
		if (m_type != DrawNum.ONE)
		{
			// Ghosts whose card is not new are passed over; when none remain, the step goes to 22.
			while (m_processIndex < m_ghosts.Count && !m_ghosts[m_processIndex].isNew)
			{
				m_processIndex++;
			}
			if (m_processIndex == m_ghosts.Count)
			{
				m_trigger.SetProcess(22);
			}
			else
			{
			    m_bigPic.LoadBindTexture(m_ghosts[m_processIndex].Template.m_InfoImage);
			    m_bigPic.transform.parent.localScale = m_ghosts[m_processIndex].Template.m_InfoReverse ? reverseScale : Vector3.one;

                m_delayCardId = m_ghosts[m_processIndex].ID;
				for (int i = 0; i < m_showPic.Count; i++)
				{
					m_showPic[i].SetActive(i == m_ghosts[m_processIndex].m_rank);
				}
				for (int i = 0; i < m_newObjs.Length; i++)
				{
					m_newObjs[i].SetActive(m_ghosts[m_processIndex].isNew);
				}
				m_processIndex++;
				// The step is twice the one-based ghost index: revealing ghost 2 raises
				// m_processIndex to 3 and sets step 6.
				m_trigger.SetProcess(m_processIndex * 2);
				// m_delayCardId is captured now so the info panel shows this ghost two seconds
				// later, even if m_processIndex moves on.
				Invoke("DelaySetAllInfo", 2.0f);
				
			}
		}
		else
		{
			m_trigger.SetProcess(22);
		}
	}
	
	/// <summary>
	/// Sets the same final step as a finished reveal, whatever ghost was being shown.
	/// </summary>
	public void Skip()
	{
		m_trigger.SetProcess(22);
	}
	
	void DelaySetAllInfo()
	{
		CardPacket cp = CardManager.Ins.GetCard(m_delayCardId);
		m_allInfo.ApplyInfoFromDrawCard(cp);
	}
#endregion 
}
