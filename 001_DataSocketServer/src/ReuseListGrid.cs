/*
 * Shows a packet list one page at a time by reusing a fixed set of W_Amount × H_Amount unit
 * objects. Apply lazily runs Init to create those units, stores the list, builds a fresh state per
 * packet and fills the units with the first OnePageCount packets. Page shifts m_curPage and
 * re-applies the packets of that page, and Sort reorders the list, then calls Apply and Page.
 * Slots with no data get index -1, a default packet and the shared nullStat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 使用网格方式的分页
/// </summary>
public class ReuseListGrid<TUnit,TPacket> : ReuseListViewBase<TPacket>, IReuseListView<TPacket> where TUnit : MonoBehaviour, IReuseListUnit<TPacket> where TPacket : IComparable<TPacket>, IEquatable<TPacket>  
{
	#region Public
	[HideInInspector]
	public int			m_curPage;
	#endregion

	#region Private
	/// <summary>
	/// Shared state for empty slots; Apply replaces it on every call.
	/// </summary>
	TPacketState nullStat;
	#endregion

	public int W_Amount = 5;
	public int H_Amount = 6;

	UIGrid			m_grid;

	#region Override
	protected void Init()
	{
		if(m_grid != null)
			return;

		m_grid = GetComponent<UIGrid>();
		// Runs only while m_grid is unset, so the unit count is fixed on the first Apply; later
		// changes to W_Amount or H_Amount add or remove no units.
		for(int i = 0;i < OnePageCount;i++)
		{
			TPacket content = default(TPacket);
			GameObject itemIns = Instantiate(m_itemPrefab) as GameObject;
			TUnit reuseUnit = itemIns.GetComponent<TUnit>();
			// Init runs before Apply assigns nullStat, so these units get the field's initial
			// value.
			reuseUnit.Apply(-1, content, this, nullStat);
			itemIns.transform.parent = transform;
			itemIns.transform.localScale = Vector3.one;
			m_items.Add (itemIns);
		}

		CustomInit();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}
	#endregion

	#region Interface
	/// <summary>
	/// Returns 0, so ReuseListUnit.Update never runs its visibility check for units of this grid.
	/// </summary>
	public float GetCurMomentY()
	{
		return 0f;
	}
	#endregion

	#region Public
	/// <summary>
	/// 每页数量
	/// </summary>
	public int OnePageCount
	{
		get{return W_Amount * H_Amount;}
	}

	/// <summary>
	/// 最大页数
	/// </summary>
	public int MaxPage
	{
		// Ceiling division with a floor of 1: 61 packets at 30 per page give 2 + 1 = 3 pages, and
		// an empty list gives 1.
		get{return Mathf.Max(1, m_list.Count / OnePageCount + (m_list.Count % OnePageCount == 0 ? 0 : 1));}
	}

	public void ApplyItemPrefab(GameObject a_object, int a_showNumMod)
	{
		m_itemPrefab = a_object;
	}

	/// <summary>
	/// Sort runs Apply, which clears m_list_state, so every item's state is reset; Page(0) then
	/// shows the current page again.
	/// </summary>
	public void Sort(int a_method, bool a_bReverse)
	{
		if(a_bReverse)
		{
			m_sortMethods[a_method].Reverse();
		}
		m_list.Sort(m_sortMethods[a_method]);
		Apply(m_list);
		Page(0);
	}

	public bool GetSortReverse(int a_index)
	{
		return m_sortMethods[a_index].IsReverse();
	}

	protected void ApplyStateToItems()
	{
		for(int i = 0;i < m_items.Count;i++)
		{
			TUnit unit = m_items[i].GetComponent<TUnit>();
			// Units holding index -1 are skipped.
			if(unit.GetDataIndex() >= 0 && m_list_state.ContainsKey(m_list[unit.GetDataIndex()]))
			{
				unit.ApplyState(m_list_state[m_list[unit.GetDataIndex()]]);
			}
		}
	}

	public void Page(int a_iAdd)
	{
		m_curPage += a_iAdd;
		// E.g. with 3 pages, Page(1) on page 2 stays on 2 and Page(-1) on page 0 stays on 0.
		m_curPage = Mathf.Clamp(m_curPage, 0, MaxPage - 1);
		for(int i = 0;i < m_items.Count;i++)
		{
			TUnit unit = m_items[i].GetComponent<TUnit>();
			// Slot i shows packet m_curPage * OnePageCount + i, e.g. at 30 per page, slot 4 on
			// page 1 shows packet 34.
			if(m_list.Count > m_curPage * OnePageCount + i)
			{
				unit.Apply(m_curPage * OnePageCount + i, m_list[m_curPage * OnePageCount + i], m_list_state[m_list[m_curPage * OnePageCount + i]]);
			}
			else
			{
				TPacket nullContent = default(TPacket);
				unit.Apply(-1, nullContent, nullStat);
			}
		}
	}

	public IEnumerator ItemIsInvisible(int itemNumber)
	{
		yield return null;
	}
	#endregion

	public void Apply(List<TPacket> a_list) 
	{
		if(m_grid == null)
		{
			Init();
		}

		nullStat = CreatePacketState ();
		m_list = a_list;
		m_list_state.Clear ();

		transform.localPosition = Vector3.zero;
		CustomApplyListBefore ();
		int count = 0;
		m_list.ForEach (delegate(TPacket content) {
			TPacketState newState = CreatePacketState();
			m_list_state.Add(content, newState);
			
			if(count < OnePageCount)
			{
				GameObject obj = m_items[count];
				obj.GetComponent<TUnit>().Apply(count, content, this, newState);
				CustomApplyListEachUnit(obj, count);
			}
			count++;
		});
		for(int i = count;i < OnePageCount;i++)
		{
			TPacket nullContent = default(TPacket);
			GameObject obj = m_items[i];
			TUnit unit = obj.GetComponent <TUnit>();
			unit.Apply(-1, nullContent, this, nullStat);
			CustomApplyListEachUnit(obj, i);
		}

		m_grid.repositionNow = true;
		// Clamped, not reset: the units show the first page while m_curPage keeps its clamped old
		// value until Page is called.
		m_curPage = Mathf.Clamp(m_curPage, 0, MaxPage - 1);
		CustomApplyListAfter ();
	}
}
