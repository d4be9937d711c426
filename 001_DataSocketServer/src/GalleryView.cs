/*
 * Arranges GalleryUnit cells in a grid and forwards their clicks and page presses to the delegates
 * GalleryManager subscribes. It also writes the manager's mode flag into every stored item state
 * before redrawing.
 */
using UnityEngine;
using System.Collections.Generic; // List<T>

public class GalleryView : ReuseListGrid<GalleryUnit, GalleryStruct>
{
	public void Start()
	{
		Init();
	}

	// Regist delegate function
	public ClickEvent mClickEvent;
	public PageEvent mNextEvent;
	public PageEvent mPreEvent;

	// override function
	protected override void CustomApplyListEachUnit(GameObject a_item, int a_index)
	{
	}

	protected override void CustomApplyListAfter(){}

	// Delegate
	public delegate void ClickEvent(GalleryStruct a_packet);
	public delegate void PageEvent();

	public void OnBtnClick(int a_id)
	{
		mClickEvent(m_list.Find(content => content.id == a_id));
	}

	public void OnNext() { mNextEvent (); }
	public void OnPre() { mPreEvent(); }

	public void ApplyState(bool a_bFaith) {
		// The keys are copied first because assigning to the dictionary while enumerating its Keys
		// would break the enumeration.
		List<GalleryStruct> keys = new List<GalleryStruct>(m_list_state.Keys);

		foreach (GalleryStruct key in keys) {
			TPacketState item = m_list_state[key];
			item.bCustomState [0] = a_bFaith;
			m_list_state[key] = item;
		}

		ApplyStateToItems();
	}
}
