/*
 * Lays out bag rows vertically and keeps per-row toggle and sell-mode state, pushing it to the
 * visible rows. Use, hold and sell events from rows are relayed to the assigned delegates, with
 * sell toggles capped at Define.MAX_MULTI_SELECT selections.
 */
using System.Collections.Generic;
using UnityEngine;

public class BagView : ReuseListView<BagUnit, BagStruct>
{
	public UseEvent				mUseEvent;
	public UseEvent				mHoldEvent;
	public SellEvent			mSellEvent;
    public ResetSellEvent       mResetSellEvent;

	public delegate void UseEvent(int a_id);
	public delegate void SellEvent(int a_id, bool a_bToggle, int a_price);
    public delegate void ResetSellEvent();
    
	public void Start()
	{
        Init();
    }

    protected override void CustomApplyListEachUnit(GameObject a_item, int a_index)
    {
        // Rows step downward from m_columStartHeight: with a start of 200 and a height of 100,
        // index 2 sits at y 0.
        a_item.transform.localPosition = (m_columStartHeight - m_columHeight * a_index) * Vector3.up;
    }


    protected override void CustomApplyListAfter()
    {
        
    }

    public void ClearToggle()
    { 
        // Keys are copied first because writing back into m_list_state while enumerating its own
        // keys would invalidate the enumerator.
        List<BagStruct> klist = new List<BagStruct>(m_list_state.Keys);
        foreach (BagStruct key in klist)
        {
            TPacketState state = m_list_state[key];
            state.bToggle = false;
            m_list_state[key] = state;
        }
        ApplyStateToItems();
    }

    public void SetSellState(bool a_bSell)
    {
        List<BagStruct> klist = new List<BagStruct>(m_list_state.Keys);
        foreach (BagStruct key in klist)
        {
            TPacketState state = m_list_state[key];
            state.bCustomState[0] = a_bSell;
            m_list_state[key] = state;
        }
        ApplyStateToItems();
    }

    public void OnUse(int a_id)
    {
		mUseEvent(a_id);
	}

	public void OnHold(int a_id)
	{
		mHoldEvent(a_id);
	}

	public void OnSell(int a_id, bool a_bToggle, int a_price)
	{
		BagStruct struc = m_list.Find(content => content.id == a_id);
		int index = m_list.FindIndex(content => content.id == a_id);

		TPacketState state = m_list_state[struc];
		if (state.bToggle != a_bToggle)
		{
			if (a_bToggle == true)
			{
				int selectCount = 0;
				foreach (TPacketState eachstate in m_list_state.Values)
				{
					if (eachstate.bToggle == true)
					{
						++selectCount;
					}
				}
				
				// At the cap the check is refused: the stored state stays off, and a visible row
				// (one with a dataTracker slot) is re-rendered to untick its toggle. mSellEvent is
				// not raised in this case.
				if (Define.MAX_MULTI_SELECT <= selectCount)
				{
					state.bToggle = false;
                    m_list_state[struc] = state;
					if (dataTracker.ContainsKey(index))
					{
						BagUnit unit = m_items[(int) dataTracker[index]].GetComponent<BagUnit>();
						unit.ApplyState(state);
					}
					return;
				}
			}

			state.bToggle = a_bToggle;
			m_list_state[struc] = state;
		}

        // Also raised when the toggle already matched the stored state.
        mSellEvent(a_id, a_bToggle, a_price);
	}
}
