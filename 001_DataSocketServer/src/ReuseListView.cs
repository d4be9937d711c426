/*
 * Shows a long data list in an NGUI scroll view using only a small pool of item GameObjects, which
 * are rebound to different data indices as the view scrolls. Apply binds the first m_showNumber
 * packets to pooled items, then Relocate rebinds them around scrollCursor. ItemIsInvisible runs as
 * a coroutine given a pool slot index. It moves rows that have scrolled past one edge to the other
 * edge and recomputes the cursor. dataTracker maps each bound data index to its pool slot, and
 * scrollCursor, m_iDragMin/m_iDragMax and the mIgnoreCallbacks guard keep the scrollbar and the
 * rows in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReuseListView<TUnit, TPacket> : ReuseListViewBase<TPacket>, IReuseListView<TPacket> where TUnit : MonoBehaviour, IReuseListUnit<TPacket> where TPacket : System.IComparable<TPacket>, System.IEquatable<TPacket>
{
    /// <summary>
    /// Set in Init to half of the clip height plus both soft edges, minus one row.
    /// </summary>
    protected int m_columStartHeight;

    public enum DragDIR
    {
        up,
        down,
        none
    };
    /// <summary>
    /// Set by ItemIsInvisible when it recycles rows. Update treats it as a one-shot signal to
    /// resync the scrollbar and then resets it to none.
    /// </summary>
    private DragDIR m_dragDir = DragDIR.none;

    public UIScrollView m_scrollView;
    public UIScrollBar m_scrollBar;
    /// <summary>
    /// Size of the item pool, and so the most rows bound at once.
    /// </summary>
    public int m_showNumber = 12;
    /// <summary>
    /// Under OnlyIfNeeded, the scrollbar is hidden unless the list has more rows than this.
    /// ItemIsInvisible does nothing unless the list has more rows than this. Half of it is the
    /// margin of the drag range.
    /// </summary>
    public int m_scrollShowNumber = 6;
    /// <summary>
    /// How many rows away from the item passed to ItemIsInvisible the search for rows to recycle
    /// begins.
    /// </summary>
    public int m_defaultOutSpace = 3;

    /// <summary>
    /// Raised while this code sets scrollbar values itself, so OnScrollBar ignores the onChange
    /// events that causes instead of relocating again.
    /// </summary>
    bool mIgnoreCallbacks = false;
    /// <summary>
    /// Data index the bound window is centred on. OnScrollBar sets it from the bar value, and
    /// ItemIsInvisible sets it to the mean visible index.
    /// </summary>
    int scrollCursor = 0;
    /// <summary>
    /// Range scrollCursor is clamped to when mapping between cursor and bar value; UpdateScrollBar
    /// sets both ends.
    /// </summary>
    int m_iDragMin = 0;
    int m_iDragMax = 1;

    bool bInited = false;
    /// <summary>
    /// Maps data index to pool slot for every data row currently bound. Keys move as rows are
    /// recycled.
    /// </summary>
    protected Hashtable dataTracker = new Hashtable();

    public UIScrollView.ShowCondition showScrollBars = UIScrollView.ShowCondition.OnlyIfNeeded;
    Vector3 thumbScale = new Vector3(1.3f, 1.0f, 1.0f);

    bool isUpdatingList = false;

    public int m_columHeight = 100;

    /// <summary>
    /// Runs once, from Apply. It hooks the scrollbar callbacks, computes m_columStartHeight, then
    /// calls CustomInit so subclasses can add setup.
    /// </summary>
    protected void Init()
    {
        if (bInited) return;
        bInited = true;

        m_scrollView = GetComponent<UIScrollView>();
        if (m_scrollBar != null)
        {
            EventDelegate.Add(m_scrollBar.onChange, OnScrollBar);
            if (m_scrollBar.backgroundWidget != null)
            {
                UIEventListener listener = UIEventListener.Get(m_scrollBar.backgroundWidget.gameObject);
                listener.onPress += this.OnScrollBarPress;
            }
        }

        if (m_scrollView.panel != null)
        {
            // Example: clip height 600, soft edge 10 and row height 100 give (600 + 20 - 100) / 2
            // = 260.
            m_columStartHeight = (int)(m_scrollView.panel.baseClipRegion.w + (2f * (m_scrollView.panel.clipSoftness.y)) - m_columHeight) / 2;
        }
        else
        {
            m_columStartHeight = (int)(GetComponent<UIPanel>().baseClipRegion.w + (2f * (GetComponent<UIPanel>().clipSoftness.y)) - m_columHeight) / 2;
        }

        CustomInit();
    }

    public float GetCurMomentY()
    {
        return m_scrollView.currentMomentum.y;
    }

    public override void OnDestroy()
    {
        if (dataTracker != null)
        {
            dataTracker.Clear();
        }
        dataTracker = null;
        m_scrollView = null;
        m_scrollBar = null;
        base.OnDestroy();
    }

    public void OnEnable()
    {
        UpdateScrollBar();
    }

    public void OnDisable()
    {
        if (m_scrollView != null)
        {
            m_scrollView.DisableSpring();
        }
    }

    public void OnScrollBar()
    {
        if (mIgnoreCallbacks) return;
        if (!transform.parent.gameObject.activeSelf) return;

        // Maps the bar value to a data index: 0.5 with 20 rows gives 10, which is then clamped
        // into [m_iDragMin, m_iDragMax].
        scrollCursor = Mathf.Clamp((int)(m_scrollBar.value * m_list.Count), m_iDragMin, m_iDragMax);

        Relocate(scrollCursor);
        // Drags the view to the same fraction, so content and bar agree after rebinding.
        m_scrollView.SetDragAmount(0, m_scrollBar.value, false);
        m_scrollView.UpdateScrollbars(true);
    }

    public void OnScrollBarPress(GameObject go, bool isPressed)
    {
        if (m_scrollBar.thumb != null) m_scrollBar.thumb.localScale = isPressed ? thumbScale : Vector3.one;
    }

    /// <summary>
    /// Resizes and shows or hides the scrollbar to match the list length, then recomputes the drag
    /// range. Callbacks are suppressed throughout because updating the view's scrollbars raises
    /// onChange.
    /// </summary>
    void UpdateScrollBar()
    {
        mIgnoreCallbacks = true;
        m_scrollView.UpdateScrollbars(true);
        m_scrollView.RestrictWithinBounds(true);

        if (!transform.parent.gameObject.activeSelf)
        {
            mIgnoreCallbacks = false;
            return;
        }

        if ((m_scrollBar != null) && (m_list != null) && (m_list.Count > 0))
        {
            if (m_scrollView.panel != null)
            {
                // Aligns the bar with the clip area and makes it as tall as the clip region.
                m_scrollBar.transform.localPosition = new Vector3(
                    m_scrollBar.transform.localPosition.x, transform.parent.localPosition.y + transform.localPosition.y + m_scrollView.panel.clipOffset.y, 0);
                m_scrollBar.backgroundWidget.height = (int)m_scrollView.panel.baseClipRegion.w;
                if (m_scrollBar.foregroundWidget)
                {
                    m_scrollBar.foregroundWidget.height = (int)m_scrollView.panel.baseClipRegion.w;
                }
            }

            // Fraction of the content that fits in view, capped at 1: a 600-high clip over 20 rows
            // of 100 gives 600 / 2000 = 0.3.
            m_scrollBar.barSize = m_scrollView.panel.baseClipRegion.w >= m_columHeight * m_list.Count ? 1f : m_scrollView.panel.baseClipRegion.w / (m_columHeight * m_list.Count);
            m_scrollBar.alpha = showScrollBars == UIScrollView.ShowCondition.OnlyIfNeeded ? (m_scrollShowNumber >= m_list.Count ? 0f : 1f) : 1f;

            if (m_scrollBar.thumb != null)
            {
                UIWidget thumb = m_scrollBar.thumb.GetComponent<UIWidget>();

                if (thumb != null)
                {
                    // The thumb is at least 60 high after 120 is taken off its scaled height. When
                    // that floor applies, barSize is recomputed from the thumb; a 600 background
                    // gives (60 + 120) / 600 = 0.3, so the bar size matches the thumb actually
                    // drawn.
                    thumb.height = Mathf.Max(60, (int)((m_scrollBar.barSize * m_scrollBar.backgroundWidget.height) - 120));
                    if (thumb.height == 60)
                    {
                        m_scrollBar.barSize = (float)(thumb.height + 120) / (float)m_scrollBar.backgroundWidget.height;
                    }
                }
            }
        }
        else if ((m_scrollBar != null) && (m_list != null))
        {
            m_scrollBar.alpha = showScrollBars == UIScrollView.ShowCondition.OnlyIfNeeded ? (m_scrollShowNumber >= m_list.Count ? 0f : 1f) : 1f;
        }

        // With m_scrollShowNumber 6 and 20 rows, the cursor range is 3 to 17.
        m_iDragMin = m_scrollShowNumber / 2;
        m_iDragMax = m_list.Count - m_scrollShowNumber / 2;

        mIgnoreCallbacks = false;
    }

    void Update()
    {
        //스크롤 하고 있을때. Update에서만 돌아가게 해야한다. (OnScrollBar 는 매 프레임 불린다.)
        if (m_dragDir != DragDIR.none)
        {
            // Converts the cursor back to a bar value: cursor 10 in range 3 to 17 gives (10 - 3) /
            // 14 = 0.5. The guard stops the resulting onChange from relocating rows again.
            mIgnoreCallbacks = true;
            if (m_scrollBar != null)
                m_scrollBar.value = (float)((Mathf.Clamp(scrollCursor, m_iDragMin, m_iDragMax)) - m_iDragMin) / (float)(m_iDragMax - m_iDragMin);
            mIgnoreCallbacks = false;
            m_dragDir = DragDIR.none;
        }
    }

    /// <summary>
    /// Sets the prefab cloned for new pool items; a positive a_showNumMod also replaces the pool
    /// size.
    /// </summary>
    public void ApplyItemPrefab(GameObject a_object, int a_showNumMod)
    {
        m_itemPrefab = a_object;

        if (a_showNumMod > 0) m_showNumber = a_showNumMod;
    }

    /// <summary>
    /// Rebuilds all bindings from a copy of a_list. States are kept for packets already known and
    /// created for new ones. The first m_showNumber packets are bound to slots 0, 1, and so on, and
    /// surplus slots are hidden. Relocate then moves the window to scrollCursor.
    /// </summary>
    public void Apply(List<TPacket> a_list)
    {
        if (!bInited) Init();

        // Remove and Sort pass m_list itself, and the copy keeps that call working.
        m_list = new List<TPacket>(a_list);
        dataTracker.Clear();

        UpdateScrollBar();

        CustomApplyListBefore();

        int i = 0;

        m_list.ForEach(content =>
        {
            TPacketState state;
            // States are keyed by packet equality, so a packet equal to one seen before gets its
            // earlier toggle and custom flags back.
            if (m_list_state.ContainsKey(content))
            {
                state = m_list_state[content];
            }
            else
            {
                state = CreatePacketState();
                m_list_state.Add(content, state);
            }

            if (i < m_showNumber)
            {
                GameObject obj;
                if (m_items.Count <= i)
                {
                    obj = Instantiate(m_itemPrefab) as GameObject;
                    m_items.Add(obj);
                }
                else
                {
                    obj = m_items[i];
                }

                obj.GetComponent<TUnit>().Apply(i, content, this, state);
                obj.SetActive(true);

                obj.transform.parent = transform;
                obj.transform.localScale = Vector3.one;

                dataTracker.Add(i, i);

                CustomApplyListEachUnit(obj, i);
            }
            i++;
        });

        // Surplus slots stay pooled but inactive, and Relocate skips inactive slots.
        for (int j = i; j < m_items.Count; j++)
        {
            m_items[j].SetActive(false);
        }

        Relocate(scrollCursor);

        CustomApplyListAfter();
    }

    /// <summary>
    /// Removes the first packet equal to a_packet together with its state, then rebuilds with
    /// Apply. A packet not in the list is ignored.
    /// </summary>
    public void Remove(TPacket a_packet)
    {
        if (m_list.Exists(content => content.Equals(a_packet)))
        {
            int findIdx = m_list.FindIndex(content => content.Equals(a_packet));
            m_list_state.Remove(m_list[findIdx]);
            m_list.RemoveAt(findIdx);
            Apply(m_list);
            UpdateScrollBar();
        }
        else
        {

        }
    }

    public void ClearAll()
    {
        m_list.Clear();
        m_list_state.Clear();
        dataTracker.Clear();
        for (int j = 0; j < m_items.Count; j++)
        {
            m_items[j].SetActive(false);
        }
    }

    public void ClearState()
    {
        if (m_list_state != null)
        {
            // The keys are copied so the dictionary can be written while looping over them.
            foreach (TPacket key in new List<TPacket>(m_list_state.Keys))
            {
                // TPacketState is a struct, so s is a copy. The cleared bToggle takes effect only
                // through the write-back, while bCustomState is an array shared with the stored
                // value.
                TPacketState s = m_list_state[key];
                s.Clear();
                m_list_state[key] = s;
            }
        }
    }

    /// <summary>
    /// Either replaces an existing equal packet in place or appends a new one.
    /// </summary>
    public void Add(TPacket a_packet)
    {
        if (m_list.Exists(content => content.Equals(a_packet)))
        {
            int findIdx = m_list.FindIndex(content => content.Equals(a_packet));
            TPacketState state = m_list_state[m_list[findIdx]];

            // Removing and re-adding the entry makes the new packet object the dictionary key
            // while its state carries over.
            m_list_state.Remove(m_list[findIdx]);
            m_list[findIdx] = a_packet;
            m_list_state.Add(m_list[findIdx], state);

            // Only a row currently bound to a slot is redrawn; other rows pick up the new packet
            // when next bound.
            if (dataTracker.ContainsKey(findIdx))
            {
                TUnit unit = m_items[(int)dataTracker[findIdx]].GetComponent<TUnit>();
                unit.Apply(findIdx, m_list[findIdx], state);
            }
        }
        else
        {
            m_list.Add(a_packet);
            TPacketState state = CreatePacketState();
            m_list_state.Add(a_packet, state);

            // A new packet gets a pool item only while the list still fits in m_showNumber rows.
            // After that it is shown once Relocate or recycling binds it.
            if (m_list.Count <= m_showNumber)
            {
                int findIdx = m_list.Count - 1;

                GameObject obj;
                if (m_items.Count <= findIdx)
                {
                    obj = Instantiate(m_itemPrefab) as GameObject;
                    m_items.Add(obj);
                }
                else
                {
                    obj = m_items[findIdx];
                }

                TUnit unit = obj.GetComponent<TUnit>();
                unit.Apply(findIdx, m_list[findIdx], this, state);
                obj.SetActive(true);
                obj.transform.parent = transform;
                obj.transform.localScale = Vector3.one;

                dataTracker.Add(findIdx, findIdx);

                CustomApplyListEachUnit(obj, findIdx);

                UpdateScrollBar();
            }        
        }
    }

    /// <summary>
    /// When a_bReverise is true, the comparer's direction is toggled before sorting, so two such
    /// calls sort opposite ways. Apply rebinds the rows and OnEnable refreshes the scrollbar.
    /// </summary>
    public void Sort(int a_method, bool a_bReverise)
    {
        if (a_bReverise) m_sortMethods[a_method].Reverse();

        m_list.Sort(m_sortMethods[a_method]);
        Apply(m_list);
        OnEnable();
    }

    public bool GetSortReverse(int a_index)
    {
        return m_sortMethods[a_index].IsReverse();
    }

    /// <summary>
    /// Pushes each active item's current state to it, finding the packet from the data index the
    /// unit reports.
    /// </summary>
    protected void ApplyStateToItems()
    {
        for (int i = 0; i < m_items.Count; i++)
        {
            if (m_items[i].activeSelf)
            {
                TUnit unit = m_items[i].GetComponent<TUnit>();
                unit.ApplyState(m_list_state[m_list[unit.GetDataIndex()]]);
            }
        }
    }

    /// <summary>
    /// Binds the active pool slots, in order, to a run of data indices centred on a_index, and
    /// rebuilds dataTracker. The start is clamped: with m_showNumber 12 and 30 rows, a_index 10
    /// starts at 4 and a_index 28 starts at 18.
    /// </summary>
    public void Relocate(int a_index)
    {
        int findIdx = Mathf.Clamp(a_index - (m_showNumber / 2), 0, System.Math.Max(0, (m_list.Count - m_showNumber)));

        dataTracker.Clear();

        int j = 0;

        TUnit unit = null;

        for (int i = findIdx; i < findIdx + m_showNumber && j < m_items.Count; i++, j++)
        {
            GameObject item = m_items[j];

            if (item.activeSelf)
            {
                CustomApplyListEachUnit(item, j);

                unit = item.GetComponent<TUnit>();
                unit.Apply(i, m_list[i], m_list_state[m_list[i]]);

                dataTracker.Add(i, j);
            }
        }
    }
    
    /// <summary>
    /// Recycles rows scrolled out of view around the pool slot itemNumber. If the row after its
    /// data index is visible, rows from m_defaultOutSpace before it down to index 0 are checked,
    /// and each hidden one is rebound m_showNumber rows later. The mirror check moves hidden rows
    /// from the other side to m_showNumber rows earlier. scrollCursor is then set to the mean data
    /// index of the visible rows.
    /// </summary>
    public IEnumerator ItemIsInvisible(int itemNumber)
    {
        // When another run is in progress, only one frame is yielded; the run then continues.
        if (isUpdatingList)
        {
            yield return null;
        }
        isUpdatingList = true;

        if (m_list.Count > m_scrollShowNumber)
        {
            GameObject item = m_items[itemNumber];
            int itemDataIndex = 0;

            itemDataIndex = item.GetComponent<TUnit>().GetDataIndex();
            int indexToCheck = 0;
            TUnit infItem = null;
            if (dataTracker.ContainsKey(itemDataIndex + 1))
            {   //아이템이 보이는 상태. 혹시 위가 스크롤 되었는지 여부를 체크.
                infItem = m_items[(int)dataTracker[itemDataIndex + 1]].GetComponent<TUnit>();
                if (infItem != null && infItem.verifyVisibility())
                {
                    //위에궤 사라짐.
                    indexToCheck = itemDataIndex - m_defaultOutSpace;
                    // Example: m_showNumber 12, m_defaultOutSpace 3, data index 5. Indices 2, 1
                    // and 0 are checked, and any hidden ones become 14, 13 and 12. The scan stops
                    // at the first untracked index.
                    if (dataTracker.ContainsKey(indexToCheck))
                    {
                        for (int i = indexToCheck; i >= 0; i--)
                        {
                            if (dataTracker.ContainsKey(i))
                            {
                                infItem = m_items[(int)dataTracker[i]].GetComponent<TUnit>();
                                if (infItem != null && !infItem.verifyVisibility())
                                {
                                    item = m_items[(int)dataTracker[i]];
                                    if (i + m_showNumber < m_list.Count && i > -1)
                                    {
                                        PrepareListItemWithIndex(item, i + m_showNumber, i);
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        m_dragDir = DragDIR.up;
                    }
                }
            }

            if (dataTracker.ContainsKey(itemDataIndex - 1))
            {   //아이템이 보이는 상태. 혹시 아래가 스크롤 되었는지 여부를 체크.
                infItem = m_items[(int)dataTracker[itemDataIndex - 1]].GetComponent<TUnit>();
                if (infItem != null && infItem.verifyVisibility())
                {
                    //아래쪽 사라짐.
                    indexToCheck = itemDataIndex + m_defaultOutSpace;
                    if (dataTracker.ContainsKey(indexToCheck))
                    {
                        for (int i = indexToCheck; i < m_list.Count; i++)
                        {
                            if (dataTracker.ContainsKey(i))
                            {
                                infItem = m_items[(int)dataTracker[i]].GetComponent<TUnit>();
                                if (infItem != null && !infItem.verifyVisibility())
                                {
                                    item = m_items[(int)dataTracker[i]];
                                    if (i - m_showNumber > -1 && i < m_list.Count)
                                    {
                                        PrepareListItemWithIndex(item, i - m_showNumber, i);
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        m_dragDir = DragDIR.down;
                    }
                }
            }
            if (m_items.Count > 0)
            {
                scrollCursor = 0;
                int ct = 0;
                for (int i = 0; i < m_items.Count; ++i)
                {
                    if (m_items[i] != null && m_items[i].activeSelf)
                    {
                        TUnit t = m_items[i].GetComponent<TUnit>();
                        if (t != null && t.verifyVisibility())
                        {
                            scrollCursor += t.GetDataIndex();
                            ct++;
                        }
                    }
                }

                if (ct > 0)
                {
                    // Example: visible rows 4 to 9 sum to 39, and 39 / 6 gives 6 in integer
                    // division.
                    scrollCursor = scrollCursor / ct;
                }
            }
        }

        isUpdatingList = false;
    }

    
    /// <summary>
    /// Shifts a pooled row by a full pool height and rebinds it to newIndex. With 12 rows of 100,
    /// it moves 1200 up for an earlier index and 1200 down otherwise. dataTracker keeps its slot
    /// under the new key.
    /// </summary>
    protected virtual void PrepareListItemWithIndex(GameObject a_item, int newIndex, int oldIndex)
    {
        if (newIndex < oldIndex)
        {
            a_item.transform.localPosition += new Vector3(0, m_showNumber * m_columHeight);
        }
        else
        {
            a_item.transform.localPosition -= new Vector3(0, m_showNumber * m_columHeight);
        }

        TUnit unit = a_item.GetComponent<TUnit>();
        unit.Apply(newIndex, m_list[newIndex], m_list_state[m_list[newIndex]]);

        a_item.name = "item" + newIndex;

        dataTracker.Add(newIndex, (int)dataTracker[oldIndex]);
        dataTracker.Remove(oldIndex);
    }
}
