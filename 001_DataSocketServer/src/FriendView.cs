/*
 * A reusable list of friend entries built on ReuseListView. It adds four sort options, vertical
 * row placement and an info toggle applied to every entry's state. Accept, reject and battle
 * actions go to delegates that the owner must assign before they fire.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FriendView : ReuseListView<FriendUnit, FriendPacket> {
	public delegate void AcceptEvent(int a_id);
	public AcceptEvent mAcceptEvent;

	public delegate void RejectEvent(int a_id);
	public RejectEvent mRejectEvent;

	public delegate void BattleEvent(FriendPacket a_packet);
	public BattleEvent mBattleEvent;

	public void Start() {
		Init();
	}

	/// <summary>
	/// Sort methods are added only while the list is empty, so repeated calls do not add
	/// duplicates.
	/// </summary>
	protected override void CustomInit() {
		if (m_sortMethods.Count == 0) {
			m_sortMethods.Add(new ReuseListSortDecorate<FriendPacket>(SortByLv,1));
			m_sortMethods.Add(new ReuseListSortDecorate<FriendPacket>(SortBySkLv,1));
			m_sortMethods.Add(new ReuseListSortDecorate<FriendPacket>(SortByTemplate,-1));
			m_sortMethods.Add(new ReuseListSortDecorate<FriendPacket>(SortByDate,-1));
		}
	}

	protected override void CustomApplyListEachUnit(GameObject a_item, int a_index) {
		// Rows stack downward: row n sits at m_columStartHeight minus n row heights.
		a_item.transform.localPosition = (m_columStartHeight - m_columHeight * a_index) * Vector3.up;
	}

	protected override void CustomApplyListAfter() {
		// Reapplies the last info toggle after the list is rebuilt, so new entries match it.
		SwitchInfo(m_curSwitchInfo);
	}

	public void OnAccept(int a_id) {
		mAcceptEvent(a_id);
	}

	public void OnReject(int a_id) {
		mRejectEvent(a_id);
	}

	public void OnBattle(FriendPacket a_packet) {
		mBattleEvent(a_packet);
	}

	bool m_curSwitchInfo;
	public void SwitchInfo(bool a_bInfo) {
		m_curSwitchInfo = a_bInfo;
		// Keys are copied first because writing to the dictionary while enumerating its own key
		// collection would invalidate the enumerator.
		List<FriendPacket> keys = new List<FriendPacket>(m_list_state.Keys);
		foreach (FriendPacket key in keys) {
			TPacketState state = m_list_state[key];
			state.bCustomState[0] = a_bInfo;
			m_list_state[key] = state;
		}
		ApplyStateToItems();
	}

	public int SortByID(FriendPacket x, FriendPacket y) {
		return x.id.CompareTo(y.id);
	}

	public int SortByName(FriendPacket x, FriendPacket y) {
		return x.name.CompareTo(y.name);
	}

	public int SortByLv(FriendPacket x, FriendPacket y) {
		return x.rank.CompareTo(y.rank);
	}

	public int SortBySkLv(FriendPacket x, FriendPacket y) {
		return x.sklv.CompareTo(y.sklv);
	}

	public int SortByTemplate(FriendPacket x, FriendPacket y) {
		return x.template.CompareTo(y.template);
	}

	public int SortByDate(FriendPacket x, FriendPacket y) {
		DateTime date1;
		DateTime.TryParse(x.syncdate, out date1);

		DateTime date2;
		DateTime.TryParse(y.syncdate, out date2);

		// Because the comparison is reversed, newer dates order before older ones. An unparsable
		// date stays DateTime.MinValue and so orders after any parsed date.
		return date2.CompareTo (date1);
	}
}
