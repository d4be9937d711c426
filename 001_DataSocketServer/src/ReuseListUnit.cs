/*
 * Base for one cell of a reusable list or grid: it records which data index it shows and forwards
 * content and state to subclass hooks. The four-argument Apply binds the owning view and sets both
 * index and dataIndex, while the three-argument one, used by ReuseListGrid.Page, changes only
 * dataIndex. Update polls the view's GetCurMomentY and, when it is nonzero, checks visibility in
 * the parent UIPanel, which Init must have found first.
 */
using UnityEngine;

/// <summary>
/// 分页的UI单元基类
/// </summary>
public class ReuseListUnit<TView, TPacket> : MonoBehaviour, IReuseListUnit<TPacket> where TView : MonoBehaviour, IReuseListView<TPacket> {
    public UIWidget m_baseWidget;
    public int index;
    public int dataIndex;
    protected UIPanel panel;	//与unit相对位置所在UIPanel
    protected bool isVisible;
    protected TView m_control;

    #region Override
    /// <summary>
    /// Finds the nearest parent UIPanel and records the starting visibility that CheckVisibilty
    /// compares against.
    /// </summary>
    protected void Init() {
        panel = GetComponentInParent<UIPanel>();
        if (!panel)
            Debug.LogError("Unit Can't Find scrollView");

        isVisible = panel.IsVisible(m_baseWidget);
    }
    #endregion

    #region Public
    /// <summary>
    /// 接口 获取本物体在数据中的下标 
    /// </summary>
    public int GetDataIndex() {
        return dataIndex;
    }

    ///=======================================<为优化写的判断是否可见的代码>
    void Update() {
        // No view is bound until the four-argument Apply runs.
        if (m_control == null)
            return;

        //这里我们使用ipsScrollView的y偏移值来开始计算
        if (Mathf.Abs(m_control.GetCurMomentY()) > 0)
            CheckVisibilty();
    }

    /// <summary>
    /// 验证当前unit是否显示与UIPanel中
    /// </summary>
    public bool verifyVisibility() {
        return panel.IsVisible(m_baseWidget);
    }

    /// <summary>
    /// 检测显示
    /// </summary>
    void CheckVisibilty() {
        bool vs = panel.IsVisible(m_baseWidget);

        // Acts only on a change; becoming hidden also starts the view's ItemIsInvisible coroutine
        // with index.
        if (vs != isVisible) {
            isVisible = vs;
            CustomCheckVisibilty();
            if (!isVisible) {
                StartCoroutine(m_control.ItemIsInvisible(index));
            }
        }
    }

    protected virtual void CustomCheckVisibilty() { }
    ///=======================================<为优化写的判断是否可见的代码>

    /// <summary>
    /// 刷新数据 单元
    /// </summary>
    public void Apply(int a_index, TPacket a_packet, MonoBehaviour a_control, TPacketState a_state) {
        index = a_index;
        dataIndex = a_index;
        // The cast throws InvalidCastException if a_control is not a TView.
        m_control = (TView)a_control;
        CustomApply(a_index, a_packet, m_control);
        CustomApplyState(a_state);
    }

    protected virtual void CustomApply(int a_index, TPacket a_packet, TView a_control) {

    }

    /// <summary>
    /// 刷新数据 网格
    /// </summary>
    public void Apply(int a_index, TPacket a_packet, TPacketState a_state) {
        // index and m_control keep their values from the last four-argument Apply.
        dataIndex = a_index;
        CustomApply(a_index, a_packet);
        CustomApplyState(a_state);
    }

    protected virtual void CustomApply(int a_index, TPacket a_packet) {

    }

    public void ApplyState(TPacketState a_state) {
        CustomApplyState(a_state);
    }

    protected virtual void CustomApplyState(TPacketState a_state) {

    }
    #endregion
}
