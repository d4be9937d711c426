/*
 * Builds the card bag's filter panel and decides which cards pass the active filters. Selected
 * options are kept per filter type as CardFilterObj entries and mirrored into
 * TempDataManager.Ins.CardFilterObj. InitObjs reads them back, so selections survive the panel
 * being rebuilt. Toggling an option restarts a 0.1 second delayed call that asks the
 * CardBagManager to refilter, so quick successive clicks cause one refresh. GetCards combines the
 * per-type predicates in m_funcs: options within a type are alternatives, and every type with a
 * selection must match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a filter type with the option index chosen for it; the predicate compares the card against
/// this index.
/// </summary>
public class CardFilterObj
{
	public CardFilterType type;
	public int index;

	public CardFilterObj(CardFilterType a_type, int a_index)
	{
		type = a_type;
		index = a_index;
	}
}

public class CardBagFilter : MonoBehaviour
{
    public List<CardFilterSetting>                                                      m_settings;
    List<CardFilterUnit>                                                                m_unitList = new List<CardFilterUnit>();
    List<TweenPosition>                                                                 m_unitTween = new List<TweenPosition>();
	/// <summary>
	/// Selected options per filter type. InitObjs creates a list for every type from 0 to 8, so
	/// lookups by those types find an entry.
	/// </summary>
	Dictionary<CardFilterType, List<CardFilterObj>>										m_objs = new Dictionary<CardFilterType, List<CardFilterObj>>();
	Dictionary<CardFilterType, FilterFunction>											m_funcs = new Dictionary<CardFilterType, FilterFunction>();
	public GameObject																	m_target;
	GameObject																			m_unitTarget;
	public GameObject																	m_filterPrefab;
	public GameObject																	m_filterUnitPrefab;
	public CardBagManager																m_manager;
    Animator                                                                            m_filterAnimator;

	public Vector3 FilterPostion;

    void Start()
    {
        Init();
    }

    void OnDestroy()
    {
        m_settings.Clear();
        m_settings = null;
        m_target = null;
        m_unitTarget = null;
        m_filterPrefab = null;
        m_filterUnitPrefab = null;
        m_manager = null;
        m_filterAnimator = null;
        m_unitList.Clear();
        m_unitList = null;
        m_unitTween.Clear();
        m_unitTween = null;
        m_objs.Clear();
        m_objs = null;
        m_funcs.Clear();
        m_funcs = null;
    }

    /// <summary>
    /// Setup order: the panel is created first and its buttons are wired. InitObjs must then run
    /// before InitUnit, because each unit reads m_objs for its initial checked state.
    /// </summary>
    void Init()
    {
        GameObject obj = Instantiate(m_filterPrefab) as GameObject;
        obj.transform.parent = m_target.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localPosition = FilterPostion;

        m_filterAnimator = obj.GetComponentsInChildren<Animator>(true)[0];
       
        UIButton[] btns = obj.GetComponentsInChildren<UIButton>(true);
        foreach (UIButton btn in btns)
        {
            // Every button except ClearBtn both toggles the panel and calls the manager's TabSort.
            if (btn.name != "ClearBtn")
            {
                EventDelegate.Add(btn.onClick, TabFilter);
                EventDelegate.Add(btn.onClick, m_manager.TabSort);
            }
            else
            {
                EventDelegate.Add(btn.onClick, BtnClear);
            }
        }
        m_unitTarget = m_filterAnimator.transform.GetChild(0).gameObject;

		InitObjs();
        InitUnit();
    }

    /// <summary>
    /// Each setting supplies lists indexed by option: names, start and end positions, and tween
    /// delays. So m_pos, m_pos_to and m_delay need at least as many entries as names.
    /// </summary>
    void InitUnit()
    {
        foreach (CardFilterSetting setting in m_settings)
        {
            int i = 0;
            while (i < setting.names.Count)
            {
                GameObject obj = Instantiate(m_filterUnitPrefab) as GameObject;
                obj.transform.parent = m_unitTarget.transform;
                obj.transform.localScale = Vector3.one;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localPosition = setting.m_pos[i];
                CardFilterUnit unit = obj.GetComponent<CardFilterUnit>();
                TweenPosition tp = obj.GetComponent<TweenPosition>();
                tp.from = setting.m_pos[i];
                tp.to = setting.m_pos_to[i];
                tp.delay = setting.m_delay[i];
                m_unitTween.Add(tp);
                unit.Apply(setting.names[i], setting.type, i, m_objs[setting.type].Exists(content => content.index == i));
                unit.m_filter = this;
                m_unitList.Add(unit);
                ++i;
            }
        }
    }

	void InitObjs()
	{
		for (int i = 0; i <= 8; ++i)
		{
			m_objs[(CardFilterType) i] = new List<CardFilterObj>();
			if (TempDataManager.Ins.CardFilterObj.ContainsKey((CardFilterType) i))
			{
				foreach (CardFilterObj obj in TempDataManager.Ins.CardFilterObj[(CardFilterType) i])
				{
					m_objs[(CardFilterType) i].Add(obj);
				}
			}
			else
			{
				TempDataManager.Ins.CardFilterObj[(CardFilterType) i] = new List<CardFilterObj>();
			}
		}

		m_funcs[CardFilterType.Party] = Filter_Party;
		m_funcs[CardFilterType.Faith] = Filter_Faith;
        m_funcs[CardFilterType.Rank] = Filter_Rank;
        m_funcs[CardFilterType.Inborn] = Filter_Inborn;
        m_funcs[CardFilterType.CType] = Filter_CType;
        m_funcs[CardFilterType.Race] = Filter_Race;
        m_funcs[CardFilterType.Equip] = Filter_Equip;
        m_funcs[CardFilterType.Template] = Filter_Template;
        m_funcs[CardFilterType.Full] = Filter_Full;
    }

    public void BtnClear()
    {
        // Only enum values 0 to 6 are cleared here, while Clear covers 0 to 8. This method also
        // refilters immediately instead of waiting for the delayed call.
        for (int i = 0; i < 7; ++i)
        {
            m_objs[(CardFilterType)i].Clear();
            TempDataManager.Ins.CardFilterObj[(CardFilterType)i].Clear();
        }

        m_unitList.ForEach(content =>
        {
            content.Clear();
        });

        m_manager.FilterAndApply();
    }

    public void Clear()
    {
        for (int i = 0; i <= 8; ++i)
        {
            m_objs[(CardFilterType)i].Clear();
            TempDataManager.Ins.CardFilterObj[(CardFilterType)i].Clear();
        }

        m_unitList.ForEach(content =>
        {
            content.Clear();
        });
    }

	/// <summary>
	/// Adding an existing option or removing an absent one changes nothing and schedules no
	/// refresh. Full and Template selections are not stored in TempDataManager when added, so they
	/// do not come back when the panel is rebuilt.
	/// </summary>
	public void Toggle(CardFilterType a_type, int a_index, bool a_bToggle)
	{
		if (a_bToggle == true)
		{
			if (m_objs[a_type].Exists(content => content.index == a_index) == false)
			{
                CardFilterObj obj = new CardFilterObj(a_type, a_index);
				m_objs[a_type].Add(obj);
                CancelInvoke("DelayApply");
                Invoke("DelayApply", 0.1f);
                if (a_type != CardFilterType.Full && a_type != CardFilterType.Template)
                {
                    TempDataManager.Ins.CardFilterObj[a_type].Add(obj);
                }
			}
		}
		else
		{
			if (m_objs[a_type].Exists(content => content.index == a_index))
			{
				m_objs[a_type].RemoveAll(content => content.index == a_index);
                CancelInvoke("DelayApply");
                Invoke("DelayApply", 0.1f);

                TempDataManager.Ins.CardFilterObj[a_type].RemoveAll(content => content.index == a_index);
            }
            // Turning off any Template option clears every Template selection.
            if (a_type == CardFilterType.Template && m_objs[a_type].Count > 0)
            {
                m_objs[a_type].Clear();
                CancelInvoke("DelayApply");
                Invoke("DelayApply", 0.1f);
                TempDataManager.Ins.CardFilterObj[a_type].Clear();
            }
		}
	}

    /// <summary>
    /// Flips the animator's Show flag. When it becomes true, the option tweens restart from their
    /// start positions so the entries slide in again.
    /// </summary>
    public void TabFilter()
    {
        if (m_filterAnimator.isActiveAndEnabled)
        {
            m_filterAnimator.SetBool("Show", !m_filterAnimator.GetBool("Show"));
            if (m_filterAnimator.GetBool("Show"))
            {
                foreach (TweenPosition tp in m_unitTween)
                {
                    tp.ResetToBeginning();
                    tp.PlayForward();
                }
            }
        }
    }

    public void DelayApply()
    {
        m_manager.FilterAndApply();
    }

	/// <summary>
	/// Example: with Faith {1, 3} and Rank {2}, a card of attribute 3 and rank 2 passes, while one
	/// of attribute 3 and rank 1 fails. Types with nothing selected pass every card.
	/// </summary>
	public bool GetCards(CardPacket a_packet)
	{
		bool bCard = true;
		foreach (CardFilterType type in m_objs.Keys)
		{
			bool bCur = m_objs[type].Count == 0;
			
            foreach (CardFilterObj obj in m_objs[type])
			{
				bCur |= m_funcs[type](a_packet, obj.index);
			}

            bCard &= bCur;
		}
		return bCard;
	}
    public delegate bool FilterFunction(CardPacket a_packet, int a_index);
    public static bool Filter_Party(CardPacket a_packet, int a_index)
    {
        // The option index is used as a team slot; the card passes when it is found in that slot.
        return TeamManager.Ins.IsInTeamBySlot(a_index, a_packet.id) >= 0;
    }
    public static bool Filter_Faith(CardPacket a_packet, int a_index)
    {
        return a_packet.attribute == a_index;
    }

	public static bool Filter_Rank(CardPacket a_packet, int a_index)
	{
		return a_packet.rank == a_index;
	}

	public static bool Filter_Inborn(CardPacket a_packet, int a_index)
	{
		PlayerTemplate template = a_packet.GetPlayerTemplate();
		return template.m_InBorn == a_index;
	}

	public static bool Filter_CType(CardPacket a_packet, int a_index)
	{
		PlayerTemplate template = a_packet.GetPlayerTemplate();
		return (int)template.m_charType == a_index;
	}

	public static bool Filter_Race(CardPacket a_packet, int a_index)
	{
		PlayerTemplate template = a_packet.GetPlayerTemplate();
		return (int)template.m_race == a_index;
	}

	public static bool Filter_Equip(CardPacket a_packet, int a_index)
	{
		// Ignores the option index and passes when the first equipment slot holds a value of zero
		// or more.
		return a_packet.eqs.Length > 0 && a_packet.eqs[0] >= 0;
	}

	public static bool Filter_Full(CardPacket a_packet, int a_index)
	{
        foreach (int v in a_packet.lstat)
        {
            // Integer division: if the mask were 100, a value of 250 gives 2 and passes, while 99
            // gives 0.
            if (v / Define.CARD_REFRESH_MASK > 0)
            {
                return true;
            }
        }

		return false;
	}

    public static bool Filter_Template(CardPacket a_packet, int a_index)
    {
        // Cards whose template equals CARD_PLUS_SP_TEMPLATE pass any template selection.
        return a_packet.template == a_index || a_packet.template == Define.CARD_PLUS_SP_TEMPLATE;
    }
}
