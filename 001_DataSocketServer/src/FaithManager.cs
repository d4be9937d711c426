/*
 * Drives the faith screen, which has a relation view, a total view and a per-card favour panel,
 * each shown by toggling objects and tab colours. Start subscribes to item and gallery query
 * events and to the AddFavResponse handler, which OnDestroy removes again, and builds the FavAllIn
 * solver from every FAV item template. UpdateItems keeps a pooled row of FaithItem widgets.
 * Clicking one goes through OnBtnGive, while OnBtnAllin asks FavAllIn for a mix of items that
 * fills the current rank. Both fill m_useItems, which OnBtnSure posts for m_targetGallery. The
 * response plays effects and a text, and each gallery query re-applies the panel through
 * ApplyFawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class FaithManager : MonoBehaviour {
	public GameObject m_relationObj;
	public GameObject m_totalObj;
	public GameObject m_fawnObj;
	public GameObject m_tabObj;
	public UIButton[] m_tabs;
	public GameObject m_faithItemPrefab;
	public UILabel[] m_plusAtk;
	public UILabel[] m_minAtk;
	public DesName[] m_relationName;
	public UISlider m_fawnSlider;
	public SpriteNumberEx m_curFav;
	public SpriteNumberEx m_maxFav;
	public SpriteNumberEx m_curRank;
	public SpriteNumberEx m_nextRank;
	public BindTextureLoader m_targetTex;
	public UIScrollView m_itemView;
	public UILabel m_performLabel;
	public SetLabelString m_targetName;
	public SpriteNumberEx m_nextEffectNum;
	public SetLabelString m_nextEffectType;
	public DesName[] m_paramDefName;
	public SpriteNumberEx[] m_stat;
	/// <summary>
	/// Raw favour total of the card in the favour panel, cached by ApplyFawn. HandleFavResponse
	/// reuses it to work out how many ranks a gift gained.
	/// </summary>
	int m_fav;
	public GameObject m_noFavObj;
	public UIButton m_favAllInBtn;

	Vector3 reverseScale = new Vector3(-1, 1, 1);
	/// <summary>
	/// Gallery id of the card in the favour panel; zero means no panel has been opened yet, so
	/// OnQueryGallery skips the refresh.
	/// </summary>
	int m_targetGallery;
	public List<EffectPlayer> m_favEffect;
	public List<EffectPlayer> m_favUpEffect;
	public UIWarningMsg m_favFullMsg;
	public UISlider[] m_totalSlider; 
	public SpriteNumberEx[] m_curTotal;
	public SpriteNumberEx[] m_maxTotal;
	public SetLabelString[] m_lvTotal;
	public DesName[] m_lvName;
	List<FaithItem> m_faithItems = new List<FaithItem>();
	FavAllIn m_favAllIn;

	/// <summary>
	/// Pending gift as (item template ID, count) pairs stored in Vector2; OnBtnSure casts both back
	/// to int.
	/// </summary>
	List<Vector2> m_useItems = new List<Vector2>();
	/// <summary>
	/// All FAV item templates in storage order. FavAllIn's per-item amounts and its result indexes
	/// follow this same order.
	/// </summary>
	List<ItemTemplate> favTemplateList;
	public UIWidget[] m_totalEffects;
	public Color m_totalCompleteColor;

	public EventDelegate m_selfAniCallback;
	public UIWarningMsg m_faithGiveCheckMsg;

	void Start() {
		EventDelegate.Add(ItemManager.Ins.onQueryItem, UpdateItems);
		EventDelegate.Add(CardManager.Ins.onQueryGallery, OnQueryGallery);
		// Fills the item row now instead of waiting for the next query event; UpdateItems returns
		// early until ItemManager reports synced.
		UpdateItems();
		WebResponseDispatcher.Register("AddFavResponse", HandleFavResponse);

        // Must be built before SetAmount, and its order must stay fixed, because OnBtnAllin maps
        // solver result indexes back to this list.
        favTemplateList = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAll().FindAll(content => content.m_itemType == ItemType.FAV);
        m_favAllIn = new FavAllIn();
        m_favAllIn.SetAmount(ref favTemplateList);
	}

	void Update() {
	}

	public void OnEnter() {
		UpdateItems();
		OnBtnBack();
	}

	public void OnBtnBack() {
		m_relationObj.SetActive(true);
		m_totalObj.SetActive(false);
		m_fawnObj.SetActive(false);
		m_tabObj.SetActive(true);
		// Index 0 is the relation tab and index 2 the total tab (see OnTotalClick); the active one
		// is white and the others gray.
		m_tabs[0].defaultColor = Color.white;
		m_tabs[1].defaultColor = Color.gray;
		m_tabs[2].defaultColor = Color.gray;
	}

	void OnDestroy() {
		WebResponseDispatcher.UnRegister("AddFavResponse", HandleFavResponse);
		EventDelegate.Remove(ItemManager.Ins.onQueryItem, UpdateItems);
		EventDelegate.Remove(CardManager.Ins.onQueryGallery, OnQueryGallery);
		m_relationObj = null;
		m_totalObj = null;
		m_fawnObj = null;
		m_tabObj = null;
		m_tabs = null;
		m_useItems.Clear();
		m_useItems = null;
		m_faithItemPrefab = null;
		m_fawnSlider = null;
		m_curFav = null;
		m_maxFav = null;
		m_targetTex = null;
		m_itemView = null;
		m_performLabel = null;
		m_curRank = null;
		m_nextRank = null;
		m_targetName = null;
		m_nextEffectNum = null;
		m_nextEffectType = null;
		m_paramDefName = null;
		m_stat = null;
		m_faithItems.Clear();
		m_faithItems = null;
		m_plusAtk = null;
		m_minAtk = null;
		m_relationName = null;
		m_curTotal = null;
		m_maxTotal = null;
		m_lvTotal = null;
		m_lvName = null;
		m_favAllIn = null;
		m_totalEffects = null;
		m_noFavObj = null;
		m_favFullMsg = null;
		m_favAllInBtn = null;
		m_favEffect.Clear();
		m_favEffect = null;
		m_favUpEffect.Clear();
		m_favUpEffect = null;
		for (int i = 0;i < m_totalSlider.Length; i++) {
			m_totalSlider[i] = null;
		}
		m_selfAniCallback = null;
	}

	public void ApplyTotal() {
		int nowIdx = 0;
		for (int i = 0; i < m_totalSlider.Length; i++) {
			nowIdx = 1;
			// Counts completed 100-point levels for category i, tinting one completion widget per
			// level, and stops at the last level name. Example: with faithSum 250 and at least
			// four level names, levels 1 and 2 are tinted, nowIdx ends at 3, the counter shows
			// 50/100 and the label uses m_lvName[2].
			while (nowIdx * 100 <= CardManager.Ins.faithSum[i] && nowIdx < m_lvName.Length) {
				m_totalEffects[i * m_totalSlider.Length + nowIdx - 1].color = m_totalCompleteColor;
				nowIdx++;
			}
			// Once the final level is reached the bar shows 100 instead of the remainder.
			m_curTotal[i].Number = (nowIdx >= m_lvName.Length) ? 100 : (CardManager.Ins.faithSum[i] % 100);
			m_maxTotal[i].Number = 100;
			m_totalSlider[i].value = (float)m_curTotal[i].Number / (float)m_maxTotal[i].Number;
			m_lvTotal[i].SetUp(m_lvName[nowIdx-1]);
		}
		
	}

	public void ApplyRelation() {
		for (int i = 0; i < m_plusAtk.Length; i++) {
			// Each label's text is a format string filled with 50 plus and 50 minus the card's
			// FaithAddUpPct, so the two shown numbers always sum to 100.
			m_plusAtk[i].text = string.Format(m_relationName[0].Name, 50f + CardManager.Ins.FaithAddUpPct(i));
			m_minAtk[i].text = string.Format(m_relationName[1].Name, 50f - CardManager.Ins.FaithAddUpPct(i));
		}
	}

	public void OnRelationClick() {
		m_relationObj.SetActive(true);
		m_fawnObj.SetActive(false);
		m_totalObj.SetActive(false);
		m_tabObj.SetActive(true);
		ApplyRelation();
		m_tabs[0].defaultColor = Color.white;
		m_tabs[1].defaultColor = Color.gray;
		m_tabs[2].defaultColor = Color.gray;
	}

	public void OnFavoriteClick() {
	}

	public void OnTotalClick() {
		ApplyTotal();
		m_relationObj.SetActive(false);
		m_fawnObj.SetActive(false);
		m_totalObj.SetActive(true);
		m_tabObj.SetActive(true);
		m_tabs[0].defaultColor = Color.gray;
		m_tabs[1].defaultColor = Color.gray;
		m_tabs[2].defaultColor = Color.white;
	}

	/// <summary>
	/// Opens the favour panel for one gallery card and hides the tab bar. The id must exist in
	/// CardManager's gallery list and the template must exist in storage for the lookups below.
	/// </summary>
	public void ApplyFawn(GalleryStruct a_packet) {
		m_targetGallery = a_packet.id;
		m_relationObj.SetActive(false);
		m_totalObj.SetActive(false);
		m_fawnObj.SetActive(true);
		m_tabObj.SetActive(false);

		PlayerTemplate playerTemplate = DataManager.instance.GetStorage<PlayerTemplateStorage>().GetAt(a_packet.template);

		m_fav = CardManager.Ins.GetGallerys().Find(content => content.ID() == a_packet.id).value;

		m_targetName.SetUp(playerTemplate.m_name);
		int rank = Formula.RankByFaith(m_fav);
		// Rank is capped at FAV_MAX, so FavExp needs at least FAV_MAX + 1 entries for the lookups
		// below.
		rank = Mathf.Min(Define.FAV_MAX, rank);
		
		// FavExp holds cumulative thresholds, and progress is shown within the current rank.
		// Example: with thresholds 100 and 250 and favour 180 at rank 1, the panel shows 80 of
		// 150.
		m_curFav.Number = m_fav - (rank > 0 ? DataManager.Config.FavExp[rank-1] : 0);
		m_maxFav.Number = rank > 0 ? DataManager.Config.FavExp[rank] - DataManager.Config.FavExp[rank-1] : DataManager.Config.FavExp[rank];
		// At the cap the bar is shown full, whatever favour is left over.
		if (rank >= Define.FAV_MAX) {
			m_curFav.Number = m_maxFav.Number;
		}
		m_fawnSlider.value = (float)m_curFav.Number / (float)m_maxFav.Number;
		
		m_curRank.Number = rank;
		m_nextRank.Number = Mathf.Min(m_curRank.Number + 1, Define.FAV_MAX);
		m_targetTex.LoadBindTexture(playerTemplate.m_InfoImage);
		m_targetTex.transform.localScale = playerTemplate.m_InfoReverse ? reverseScale : Vector3.one;
		if (playerTemplate.m_bind_favEffect != null && playerTemplate.m_bind_favEffect.Get() != null) {
			// Preview of the bonus unlocked at the next rank; the value and type widgets are
			// hidden when it is not positive.
			m_nextEffectNum.Number = playerTemplate.m_bind_favEffect.Get().GetCurValue(rank + 1);
			if (m_nextEffectNum.Number > 0) {
				m_nextEffectNum.gameObject.SetActive(true);
				m_nextEffectType.gameObject.SetActive(true);
				m_nextEffectType.SetUp(m_paramDefName[(int)playerTemplate.m_bind_favEffect.Get().GetCurType(rank+1)]);
			} else {
				m_nextEffectNum.gameObject.SetActive(false);
				m_nextEffectType.gameObject.SetActive(false);
			}
			for (int i = 0; i < m_stat.Length; i++) {
				if (m_stat[i] != null) {
					// Stat rows show the current rank's bonus params by index, and positive
					// bonuses are tinted green. Null entries in m_stat are skipped.
					m_stat[i].Number = playerTemplate.GetFavEffect(rank).Param[i];
					m_stat[i].Color = m_stat[i].Number > 0 ? Color.green : Color.white;
				}
			}
		} else {
			Debug.LogError("PlayerTemplate FavEffect Null: " + playerTemplate.ID);
		}
	}

	/// <summary>
	/// Refreshes the open favour panel from the latest gallery data each time CardManager finishes
	/// a query, as long as it is synced.
	/// </summary>
	public void OnQueryGallery() {
		if (!CardManager.Ins.IsSync) {
			return;
		}
		if (m_targetGallery != 0) {
			// Rebuilds a GalleryStruct from the packet, converting its numeric type to FaithDef,
			// so that ApplyFawn can be reused.
			GalleryPacket pak = CardManager.Ins.GetGallerys().Find(content => content.ID() == m_targetGallery);
			GalleryStruct a_packet;
			a_packet.id = pak.ID();
			a_packet.template = pak.template;
			a_packet.type = (FaithDef)pak.type;
			ApplyFawn(a_packet);
		}
	}

	/// <summary>
	/// Lists owned FAV items with a count above zero as a horizontal row. It reuses pooled
	/// FaithItem objects and grows the pool only when more are needed; spare pooled items are
	/// hidden and moved back to the origin.
	/// </summary>
	public void UpdateItems() {
		if (!ItemManager.Ins.IsSync) {
			return;
		}
		List<ItemPacket> allItems = ItemManager.Ins.GetItems();
		List<ItemPacket> FavItems = new List<ItemPacket>();
		foreach (ItemPacket item in allItems) {
			ItemTemplate template = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(item.template);
			if (template.m_itemType == ItemType.FAV && item.count > 0) {
				FavItems.Add(item);
			}
		}
		m_noFavObj.SetActive(FavItems.Count == 0);
		m_favAllInBtn.isEnabled = (FavItems.Count == 0) ? false : true;
		int i = 0;
		foreach (ItemPacket favItem in FavItems) {
			GameObject favObj;
			FaithItem scrFav;
			if (m_faithItems.Count <= i) {
				favObj = Instantiate(m_faithItemPrefab) as GameObject;
				scrFav = favObj.GetComponent<FaithItem>();
				m_faithItems.Add(scrFav);
			} else {
				favObj = m_faithItems[i].gameObject;
				scrFav = favObj.GetComponent<FaithItem>();
			}
			favObj.SetActive(true);
			favObj.transform.parent = m_itemView.transform;
			favObj.transform.localRotation = Quaternion.identity;
			favObj.transform.localScale = Vector3.one;
			// Items are laid out 120 units apart starting at x = -225, so the third item (i = 2)
			// sits at x = 15.
			favObj.transform.localPosition = Vector3.right * (-225f + 120f * i);
			++i;
			scrFav.Apply(favItem);
			// Binds the click to OnBtnGive with the item's id field as its argument, so a click
			// gives that item's template id.
			EventDelegate ed_give = new EventDelegate(this, "OnBtnGive");
			EventDelegate.Parameter param = new EventDelegate.Parameter(scrFav, "id");
			ed_give.parameters.SetValue(param, 0);
			EventDelegate.Add(scrFav.m_click.onClick, ed_give);
		}
		for (int j = i; j < m_faithItems.Count; ++j) {
			m_faithItems[j].gameObject.SetActive(false);
			m_faithItems[j].transform.localPosition = Vector3.zero;
		}
	}

	public void OnBtnAllin() {
		// At the rank cap nothing is sent, and the full-favour warning is shown instead.
		if (m_curRank.Number >= Define.FAV_MAX) {
			WarningSystem.Instance.ShowWarningMessage(m_favFullMsg, null);
			return;
		}
		Debug.Log("Faith Give All");
		m_useItems.Clear();
		List<int> allCount = new List<int>();
		foreach (var item in favTemplateList) {
			allCount.Add(ItemManager.Ins.GetItemAmount(item.ID));
		}
		float time = Time.realtimeSinceStartup;
		// The target is the favour still needed for the next rank, divided by 10 to match the
		// solver's units (template value / 10). Example: at 80 of 150 the target is 7.
		List<int> result = m_favAllIn.Process((m_maxFav.Number - m_curFav.Number) / 10, allCount);
		Debug.Log("FavAll CostTime: " + (Time.realtimeSinceStartup - time));
		// An empty result sends nothing. Otherwise each positive count becomes a (template ID,
		// count) pair and is posted straight away, with no confirmation.
		if (result.Count > 0) {
			for (int i = 0; i < result.Count; i++) {
				if (result[i] > 0) {
					m_useItems.Add(new Vector2(favTemplateList[i].ID, result[i]));
				}
			}
			OnBtnSure();
		}
	}

	public void OnBtnGive(int a_itemid) {
		if (m_curRank.Number >= Define.FAV_MAX) {
			WarningSystem.Instance.ShowWarningMessage(m_favFullMsg, null);
			return;
		}
		Debug.Log("Faith Give " + a_itemid);
		m_useItems.Clear();
		// A single gift always sends one of the clicked item, but only after the player confirms
		// in the yes/no dialog, whose yes callback is OnBtnSure.
		m_useItems.Add(new Vector2(a_itemid, 1));
		ItemTemplate tmp = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(a_itemid);
		WarningSystem.Instance.ShowWarningMessageYesNo(m_faithGiveCheckMsg.title.Name,string.Format(m_faithGiveCheckMsg.content.Name, tmp.Desc.Name),TextCategory.SystemMsg,null,OnBtnSure, null);
	}

	public void OnBtnSure() {
		// Turns m_useItems into [templateId, count] pairs for the current gallery card and posts
		// them. The reply arrives in HandleFavResponse through the registered AddFavResponse
		// handler.
		AddFavRequest request = new AddFavRequest();
		request.ID = m_targetGallery;
		request.items = new List<List<int>>();
		foreach (Vector2 item in m_useItems) {
			List<int> items = new List<int>();
			items.Add((int)item.x);
			items.Add((int)item.y);
			request.items.Add(items);
		}
		UnityWebRequest.Instance.Post<AddFavRequest>(request, true);
	}

	public void HandleFavResponse(string jsonString) {
		AddFavResponse response = JsonConverter.ToObject<AddFavResponse>(jsonString);
		// Rank gain compares the rank for the cached favour plus response.total with the rank on
		// display; m_fav itself is not updated here.
		int rankDiff = Formula.RankByFaith(m_fav + response.total) - m_curRank.Number;
		m_performLabel.text = string.Format(StringTableManager.Instance.GetString(TextCategory.SystemMsg, "FAV_PERFORM"), response.total.ToString(), rankDiff.ToString());
		// Restarts the label's fade on every response; PerformEnd hides the label again.
		TweenAlpha ta = m_performLabel.gameObject.GetComponent<TweenAlpha>();
		ta.ResetToBeginning();
		ta.PlayForward();
		m_performLabel.gameObject.SetActive(true);
		m_favEffect.ForEach(content => { content.PlayEffect(); });
		if (rankDiff > 0) {
			m_favUpEffect.ForEach(content => { content.PlayEffect(); });
		}
	}

	public void PerformEnd() {
		m_performLabel.gameObject.SetActive(false);
	}
}
