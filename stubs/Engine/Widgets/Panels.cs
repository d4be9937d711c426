// Stand-in for the widget kit's panel, scroll view and grid: a clip rectangle, a drag amount kept
// in step with the scroll bars, and children laid out in cells.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public Vector4 baseClipRegion;
    public Vector2 clipSoftness;
    public Vector2 clipOffset;

    public bool IsVisible(UIWidget w)
    {
        if (w == null || !w.enabled || !w.gameObject.activeInHierarchy) return false;
        if (baseClipRegion.z <= 0f || baseClipRegion.w <= 0f) return true;
        Vector3 p = Vector3.zero;
        // The stub finds the widget's place by adding local positions up to the panel, so scale
        // and rotation are ignored; NGUI tests the widget's world corners against the clip area.
        for (Transform t = w.transform; t != null && t != transform; t = t.parent) p += t.localPosition;
        float dx = Mathf.Abs(p.x - baseClipRegion.x - clipOffset.x);
        float dy = Mathf.Abs(p.y - baseClipRegion.y - clipOffset.y);
        return dx <= (baseClipRegion.z + w.width) * 0.5f && dy <= (baseClipRegion.w + w.height) * 0.5f;
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum ShowCondition { OnlyIfNeeded }
    public delegate void OnDragNotification();

    public UIScrollBar horizontalScrollBar;
    public UIScrollBar verticalScrollBar;
    public Vector3 currentMomentum;
    public OnDragNotification onMomentumMove;
    Vector2 mDrag;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        // The stub only records the two amounts, while NGUI moves the panel's content and clip
        // offset to match them.
        mDrag = new Vector2(x, y);
        if (updateScrollbars) UpdateScrollbars(false);
    }

    public void UpdateScrollbars(bool recalculateBounds)
    {
        if (horizontalScrollBar != null) horizontalScrollBar.value = mDrag.x;
        if (verticalScrollBar != null) verticalScrollBar.value = mDrag.y;
    }

    public void UpdatePosition()
    {
        SetDragAmount(horizontalScrollBar != null ? horizontalScrollBar.value : mDrag.x, verticalScrollBar != null ? verticalScrollBar.value : mDrag.y, false);
    }

    public bool RestrictWithinBounds(bool instant)
    {
        Vector2 d = new Vector2(Mathf.Clamp01(mDrag.x), Mathf.Clamp01(mDrag.y));
        if (d == mDrag) return false;
        SetDragAmount(d.x, d.y, true);
        return true;
    }

    public void DisableSpring() { currentMomentum = Vector3.zero; }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;
    public bool repositionNow;

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    public void Reposition()
    {
        int n = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeSelf) continue;
            int x = maxPerLine > 0 ? n % maxPerLine : n, y = maxPerLine > 0 ? n / maxPerLine : 0;
            t.localPosition = new Vector3(x * cellWidth, -y * cellHeight, t.localPosition.z);
            n++;
        }
    }
}
