/*
 * Lays out ClanGuildUnit rows at fixed vertical steps and relays each row's accept click to
 * mAcceptEvent.
 */
using UnityEngine;

public class ClanGuildView : ReuseListView<ClanGuildUnit, ClanPublicGuildPacket>
{
    public delegate void ClickEvent(int a_id, ClanInviteType a_type);
    public ClickEvent mAcceptEvent;
    // Use this for initialization
    public void Start()
    {
        Init();
    }

    protected override void CustomInit()
    {

    }

    protected override void CustomApplyListEachUnit(GameObject a_item, int a_index)
    {
        // With m_columStartHeight 300 and m_columHeight 100, index 2 sits at y 100.
        a_item.transform.localPosition = (m_columStartHeight - (m_columHeight * a_index)) * Vector3.up;
    }

    public void OnAccept(int a_id, ClanInviteType a_type)
    {
        // A handler must be attached before any row is clicked, since invoking a null delegate
        // throws.
        mAcceptEvent.Invoke(a_id, a_type);
    }
}
