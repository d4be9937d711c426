/*
 * Builds a tabbed board at runtime and routes its clicks. Init clones TabPrefab and ViewPrefab
 * once per tab next to those templates, binds each tab's click to Tab with the clone's name as its
 * index, and hands each view UnitPrefab. It then adds the optional sort dropdown, sell and expand
 * buttons. Tab shows only the chosen view, while Sort and SortIndex close the dropdown, move its
 * arrow and sort the current tab's view. The lists, m_sortAnimator and m_curTagIndex filled by
 * Init are shared by these handlers, so Init must run before any click; subclasses extend the
 * board through CustomTab, AfterSort, Sell and Expand.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ReuseListBoard<TView,TPacket> : MonoBehaviour where TView: MonoBehaviour, IReuseListView<TPacket>{

	#region Public
	/// <summary>
	/// Number of tab and view pairs Init creates; TabLabelNames and PanelAlter are read at indexes
	/// 0 to TagCount-1, so they need at least that many entries.
	/// </summary>
	public int			TagCount;
	/// <summary>
	/// How many buttons after the first one in the sort prefab are bound to Sort; any further
	/// buttons are hidden.
	/// </summary>
	public int			SortCount;
	/// <summary>
	/// Tab i sits at the template's position plus i times this along x, e.g. 120 puts tab 2 at
	/// +240.
	/// </summary>
	public float		TagBetweenRange;
	
	public GameObject		TabPrefab;
	public GameObject		ViewPrefab;
	public GameObject		UnitPrefab;
	public GameObject		SortPrefab;
	public GameObject		SellPrefab;
	public GameObject		ExpanPrefab;
	

	public DesName[]		TabLabelNames;
	public DesName[]		SortSpriteNames;
	public DesName			SellSpriteName;
	public DesName			ExpanSpriteName;
	
	/// <summary>
	/// Per tab: Vector2.zero leaves the view at the origin; otherwise x becomes the view's local y
	/// and y is added to the w (height) of its panel's clip region.
	/// </summary>
	public Vector2[]		PanelAlter;

	public Vector2			SortPosition;
	/// <summary>
	/// Arrow local position for each sort index; an index past the array's length leaves the arrow
	/// where it is.
	/// </summary>
	public Vector2[]		SortOffset;	//排序图示
	public Vector2			SellPosition;
	public Vector2			ExpanPosition;

	[HideInInspector]
	public List<GameObject> Tabs;

	[HideInInspector]
	public List<GameObject> Tips;

	[HideInInspector]
	public List<UIButton> TabBtns;

	[HideInInspector]
	public List<GameObject> Views;

	[HideInInspector]
	public List<TView> ReuseViews;
	
	#region 为每页面的列表设置展示数量
	/// <summary>
	/// Entry i is passed to view i's ApplyItemPrefab; when there is no entry i, -1 is passed.
	/// </summary>
	public List<int> ViewShowNumberMod = new List<int> ();//用于控制单个每页的展示数
	#endregion
	#endregion
	
	#region Protected
	/// <summary>
	/// Set only by Tab, so until a tab is clicked, sorting acts on view 0.
	/// </summary>
	protected int		m_curTagIndex;
	protected int		m_curSortIndex;
	protected Animator	m_sortAnimator;

	protected Transform m_sortArrow;
	protected Transform m_sortArrowDir;
	#endregion

	#region Override
	public virtual void OnDestroy()
	{
		TabPrefab = null;
		ViewPrefab = null;

		ViewShowNumberMod.Clear ();

		Tabs.Clear();
		TabBtns.Clear();
		Views.Clear();
		ReuseViews.Clear();
		Tips.Clear();

		ViewShowNumberMod = null;
		Tabs = null;
		TabBtns = null;
		Views = null;
		ReuseViews = null;
		Tips = null;

		m_sortArrow = null;
		m_sortArrowDir = null;
	}
	#endregion

	#region Public
	/// <summary>
	/// 初始化: 创建标签和对应列表的预制，只更新一次
	/// </summary>
	public void Init()
	{
		Tabs		= new List<GameObject> ();
		TabBtns		= new List<UIButton> ();
		Views		= new List<GameObject> ();
		ReuseViews	= new List<TView> ();

		for(int i = 0;i < TagCount;i++)
		{
			//标签初始化
			GameObject tabPrefabIns = Instantiate (TabPrefab) as GameObject;
			// The index as text; the click parameter reads this name back, so Tab relies on it
			// parsing as an int.
			tabPrefabIns.name					= i.ToString ();
			tabPrefabIns.transform.parent		= TabPrefab.transform.parent;
			tabPrefabIns.transform.localScale	= Vector3.one;
			tabPrefabIns.transform.localRotation = Quaternion.identity;
			tabPrefabIns.transform.localPosition = TabPrefab.transform.localPosition + i * TagBetweenRange * Vector3.right;
			// First SetLabelString in the clone, inactive children included, so the tab template
			// must contain one.
			SetLabelString labelString			= tabPrefabIns.GetComponentsInChildren<SetLabelString>(true)[0];
			labelString.SetUp(TabLabelNames[i]);
			tabPrefabIns.SetActive (true);
			Tabs.Add (tabPrefabIns);
			UIButton btn = tabPrefabIns.GetComponent<UIButton>();
			btn.defaultColor = Color.gray;
			// Bound by method name, with the argument read from the clone's name property at click
			// time, so Tab receives "0", "1" and so on.
			EventDelegate tabEvent = new EventDelegate(this, "Tab");
			EventDelegate.Parameter tabEventParam = new EventDelegate.Parameter(tabPrefabIns, "name");
			tabEvent.parameters.SetValue(tabEventParam, 0);
			EventDelegate.Add(btn.onClick, tabEvent);
			TabBtns.Add(btn);


			//标签上的红点
			Transform tip = tabPrefabIns.transform.Find("Tip");
			if(tip != null)
			{
				Tips.Add(tip.gameObject);
				// While the shared m_syncTween exists, each tween on the red dot is reset and
				// replayed every time it finishes, restarting them in step with it.
				if(MainUIAnimTrigger.m_syncTween != null)
				{
					UITweener[] tweens = tip.GetComponents<UITweener>();
					foreach(UITweener tween in tweens)
					{
						MainUIAnimTrigger.m_syncTween.AddOnFinished(tween.ResetToBeginning);
						MainUIAnimTrigger.m_syncTween.AddOnFinished(tween.PlayForward);
					}
				}
			}

			//物体列表初始化
			GameObject viewInstance			= Instantiate (ViewPrefab) as GameObject;
			viewInstance.name				= i.ToString ();
			viewInstance.transform.parent	= ViewPrefab.transform.parent;
			viewInstance.transform.localScale = Vector3.one;
			viewInstance.transform.localRotation = Quaternion.identity;
			// Every view is placed at the origin and left active; Tab later shows only one of
			// them.
			viewInstance.transform.localPosition = Vector3.zero;
			Views.Add (viewInstance);

			TView reuse = viewInstance.GetComponentsInChildren<TView>(true)[0];
			reuse.ApplyItemPrefab (UnitPrefab,ViewShowNumberMod != null && ViewShowNumberMod.Count > i ? ViewShowNumberMod[i] : -1);
			ReuseViews.Add (reuse);

			// E.g. (-40, 80) moves the view to local y -40 and makes its clip region 80 taller.
			if(PanelAlter [i] != Vector2.zero)
			{
				viewInstance.transform.localPosition = PanelAlter [i].x * Vector3.up;
				UIPanel containPanel = viewInstance.GetComponentsInChildren<UIPanel> (true) [0];
				containPanel.baseClipRegion += PanelAlter [i].y * new Vector4 (0f, 0f, 0f, 1f);
			}
		}

		// These run after all tabs exist and parent their buttons to TabPrefab's grandparent, one
		// level above the tabs.
		InitSortBtn ();
		InitOthers ();
	}
	#endregion

	#region Private
	private void InitSortBtn()
	{
		if(SortPrefab == null)
			return;

		GameObject sortBtnIns = Instantiate(SortPrefab) as GameObject;
		sortBtnIns.transform.parent = TabPrefab.transform.parent.parent;
		sortBtnIns.transform.localScale = Vector3.one;
		sortBtnIns.transform.localRotation = Quaternion.identity;
		sortBtnIns.transform.localPosition = SortPosition;
		m_sortAnimator = sortBtnIns.GetComponentsInChildren<Animator>(true)[0];
		m_sortArrow = m_sortAnimator.transform.FindChild("Arrow");
		UISprite[] subs = m_sortArrow.GetComponentsInChildren<UISprite>(true);
		foreach(UISprite sprite in subs)
		{
			if(sprite.name == "Dir")
			{
				m_sortArrowDir = sprite.transform;
			}
		}

		// Buttons in hierarchy order: the first toggles the dropdown, the next SortCount call Sort
		// with their own name as index and take label SortSpriteNames[count-1], and the rest are
		// hidden; e.g. SortCount 2 with four buttons hides the fourth.
		UIButton[] sortBtns = sortBtnIns.GetComponentsInChildren<UIButton>(true);
		int count = 0;
		foreach(UIButton btn in sortBtns)
		{
			if(count == 0)
			{
				EventDelegate.Add(btn.onClick, TabSort);
			}
			else if(count <= SortCount)
			{
				EventDelegate sortEvent = new EventDelegate(this, "Sort");
				EventDelegate.Parameter sortEventParam = new EventDelegate.Parameter(btn.transform, "name");
				sortEvent.parameters.SetValue(sortEventParam, 0);
				EventDelegate.Add(btn.onClick, sortEvent);
				SetLabelString label = btn.GetComponent<SetLabelString>();
				if(label != null)
				{
					label.SetUp(SortSpriteNames[count - 1]);
				}
			}
			else
			{
				btn.gameObject.SetActive (false);
			}
			count++;
		}
	}

	private void InitOthers()
	{
		if(SellPrefab != null)
		{
			GameObject sellBtnIns = Instantiate(SellPrefab) as GameObject;
			sellBtnIns.transform.parent = TabPrefab.transform.parent.parent;
			sellBtnIns.transform.localScale = Vector3.one;
			sellBtnIns.transform.localRotation = Quaternion.identity;
			sellBtnIns.transform.localPosition = SellPosition;
			UIButton btn = sellBtnIns.GetComponent<UIButton>();
			EventDelegate.Add (btn.onClick, Sell);
			SetLabelString labelString			= sellBtnIns.GetComponentsInChildren<SetLabelString>(true)[0];
			labelString.SetUp(SellSpriteName);
		}

		if(ExpanPrefab != null)
		{
			GameObject expanBtnIns = Instantiate(ExpanPrefab) as GameObject;
			expanBtnIns.transform.parent = TabPrefab.transform.parent.parent;
			expanBtnIns.transform.localScale = Vector3.one;
			expanBtnIns.transform.localRotation = Quaternion.identity;
			expanBtnIns.transform.localPosition = ExpanPosition;
			UIButton btn = expanBtnIns.GetComponent<UIButton>();
			EventDelegate.Add (btn.onClick, Expand);
			SetLabelString labelString			= expanBtnIns.GetComponentsInChildren<SetLabelString>(true)[0];
			labelString.SetUp(ExpanSpriteName);
		}
	}
	#endregion

	#region Event
	/// <summary>
	/// 标签点击
	/// </summary>
	public void Tab(string a_index)
	{
		// Convert.ToInt32 throws FormatException if the name is not numeric.
		m_curTagIndex = Convert.ToInt32(a_index);
		for(int i = 0;i < TagCount;i++)
		{
			Views[i].SetActive(i == m_curTagIndex);
			Tabs [i].GetComponent<UIButton>().defaultColor = i == m_curTagIndex ? Color.white : Color.gray;
		}
		CustomTab (m_curTagIndex);
	}

	public virtual void CustomTab(int a_index)
	{
	}

	public virtual void TabSort()
	{
		// Depth is picked from the state before the toggle: 3 when the dropdown is showing and
		// about to close, 1 when it is about to open; depth changes even when the animator is
		// inactive and the toggle is skipped.
		m_sortAnimator.gameObject.GetComponent<UISprite>().depth = m_sortAnimator.GetBool("Show") ? 3 : 1;
		if(m_sortAnimator.isActiveAndEnabled)
		{
			m_sortAnimator.SetBool("Show", !m_sortAnimator.GetBool("Show"));
		}
	}

	public void Sort(string a_index)
	{
		SortIndex (Convert.ToInt32 (a_index));
	}
	
	/// <summary>
	/// Sort passes a_bReverse true, which the view may use to flip direction; ReuseListGrid
	/// reverses the method before sorting.
	/// </summary>
	protected void SortIndex(int a_index, bool a_bReverse = true)
	{
		if(m_sortAnimator.isActiveAndEnabled)
		{
			m_sortAnimator.SetBool("Show", false);
		}
		m_sortAnimator.gameObject.GetComponent<UISprite>().depth = 3;
		m_curSortIndex = a_index;
		// UpdateSortArrow reads the view's reverse flag before the view's Sort runs, while
		// AfterSort receives the flag read after it.
		UpdateSortArrow ();
		ReuseViews[m_curTagIndex].Sort (m_curSortIndex, a_bReverse);
		AfterSort (a_index, ReuseViews[m_curTagIndex].GetSortReverse(m_curSortIndex));
	}

	protected virtual void AfterSort(int a_index, bool a_bReverse)
	{
		
	}

	protected void UpdateSortArrow()
	{
		if (m_sortArrow != null && SortOffset.Length > m_curSortIndex) 
		{
			m_sortArrow.localPosition = SortOffset [m_curSortIndex];

			if(m_sortArrowDir != null)
			{
				// A reversed sort leaves the Dir sprite unrotated; otherwise it is turned 180
				// degrees about x.
				m_sortArrowDir.eulerAngles = ReuseViews[m_curTagIndex].GetSortReverse(m_curSortIndex) 
					? Vector3.zero : 180f * Vector3.right;
			}

		}
	}

	public virtual void Sell()
	{

	}

	public virtual void Expand()
	{
		
	}
	#endregion
}
