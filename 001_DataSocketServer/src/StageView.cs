/*
 * Reusable list of stage templates laid out in one vertical column; each public click handler
 * forwards the stage id to its own delegate field, which the owner has to assign before any tap
 * arrives.
 */
using UnityEngine;

public class StageView : ReuseListView<StageUnit, BigStageTemplate> {
    public delegate void OpenStageEvent(int a_id);

    public OpenStageEvent mOpenStageEvent = null;

    public delegate void SweepEvent(int a_id);

    public SweepEvent mSweepEvent = null;


	public delegate void OpenStageMsg(int a_id);

	public OpenStageMsg mOpenStageMsg = null;

	public delegate void OnClickRewardEvent(int a_id);

	public OnClickRewardEvent mOnClickRewardEvent = null;

    public bool reLoad;

    protected override void CustomApplyListEachUnit(GameObject a_item, int a_index) {
        // Same column formula as the enchant list: start 500, height 120 puts index 3 at y 140.
        a_item.transform.localPosition = (m_columStartHeight - m_columHeight * a_index) * Vector3.up;
    }

    //collider clecker callback
    public void OnClick(int a_id) {
        // Each handler here invokes its delegate with no null check, so an unassigned one throws
        // NullReferenceException.
        mOpenStageEvent(a_id);
    }

	//collider clecker callback
	public void OnClickReward(int a_id) {
		mOnClickRewardEvent(a_id);
	}

    public void OnSweep(int a_id) {
        mSweepEvent(a_id);
    }

    public void ShowStageMsg(int a_id) {
       mOpenStageMsg(a_id);
	}
}
