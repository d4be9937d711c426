/*
 * Vertical list of mail units that places each unit at y = m_columStartHeight - m_columHeight ×
 * index, e.g. start 200, height 120 and index 2 give -40, and passes take requests on to
 * mTakeEvent.
 */
using UnityEngine;

public class MailView : ReuseListView<MailUnit, GiftPacket>
{
    public delegate void TakeEvent(bool a_custom, int a_id);
    public TakeEvent mTakeEvent;

	#region LifeCycle
	public void Start()
	{
        Init();
	}
	#endregion

    protected override void CustomApplyListEachUnit(GameObject a_item, int a_index)
    {
        a_item.transform.localPosition = (m_columStartHeight - m_columHeight*a_index) * Vector3.up;
    }

    public void OnTake(bool a_custom, int a_id)
    {
        mTakeEvent(a_custom, a_id);
    }
}
