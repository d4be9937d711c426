/*
 * Reusable list view of enchant stones: units are stacked in one vertical column, taps reach
 * OnClick and go to mEncahntEvent, and the one sort method orders stones by m_value.
 */
using UnityEngine;

public class EnchantStoneView : ReuseListView<EnchantRockunit, EnchantStone> {
    public delegate void EncahntEvent(int a_id);

    public EncahntEvent mEncahntEvent = null;


    public void Start(){
        Init();
    }


    protected override void CustomApplyListEachUnit(GameObject a_item, int a_index) {
        // Row y = m_columStartHeight − m_columHeight × index; start 0, height 100 puts index 2 at
        // y −200.
        a_item.transform.localPosition = (m_columStartHeight - m_columHeight * a_index) * Vector3.up;
    }
    //锁定当前标记的编辑石头
    public void OnClick(int a_id) {
        // mEncahntEvent must be assigned first, as EnchantStoneBoardManager does; a null delegate
        // throws here.
        mEncahntEvent(a_id);

    }

    protected override void CustomInit() {
        if (m_sortMethods.Count == 0) {
            m_sortMethods.Add(new ReuseListSortDecorate<EnchantStone>(SortByAttack, -1));
        }
    }

	public int SortByAttack(EnchantStone x, EnchantStone y) {
        return x.m_value.CompareTo(y.m_value);
    }

}
