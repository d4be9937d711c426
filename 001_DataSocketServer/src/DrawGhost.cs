/*
 * Shows one drawn character: Apply loads its icon, rank and new marker. Each frame, the bits of
 * m_controlFlag select which m_subRoot children are shown, with effects prepared lazily per child
 * and kept in m_list for ticking.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawGhost : MonoBehaviour
{
	[Tooltip("ghost stat")]
	public List<GhostEffect> m_ghosts;

	public BindAtlasLoader m_icon;
	public GameObject m_newObj;
	public GameObject[] m_subRoot;

	public int m_rank;
	private int m_flag;
	private List<EffectItemList> m_list = new List<EffectItemList>();
	public float m_controlFlag;
	[HideInInspector]
	public bool isNew;
	[HideInInspector]
	public PlayerTemplate Template;
	[HideInInspector]
	public int ID;
	
	/// <summary>
	/// Ends every ReuseEffect under each sub-root, inactive ones included, so effects do not carry
	/// over when the object is re-enabled for the next draw.
	/// </summary>
	public void OnDisable()
	{
		for (int i = 0; i < m_subRoot.Length; i++)
		{
			ReuseEffect[] subList = m_subRoot[i].GetComponentsInChildren<ReuseEffect>(true);
			foreach (ReuseEffect content in subList)
			{
				content.OnFinish();
			}
		}
		m_newObj.SetActive(false);
	}
	
	/// <summary>
	/// m_flag is reset to 0, so on the next Update every set bit of m_controlFlag counts as newly
	/// raised and its effects are prepared again for the new rank.
	/// </summary>
	public void Apply(int a_id, PlayerTemplate a_template, bool a_bNew)
	{
		m_rank = a_template.m_InBorn;
		isNew = a_bNew;
		m_newObj.SetActive(isNew);
		Template = a_template;
		ID = a_id;
		m_flag = 0;
		m_icon.LoadedBindAtlas(UICommon.generateCharAtlasByID(a_template.m_iconImage), 
		                       a_template.m_iconImage.ToString());
	}
	
	public void Update()
	{
		// m_controlFlag is a float cast to int each frame; bit i drives m_ghosts[i] and
		// m_subRoot[i].
		if (m_flag != (int)m_controlFlag)
		{
			int old = m_flag;
			m_flag = (int)m_controlFlag;
			for (int i = 0; i < m_ghosts.Count; i++)
			{
				// Example: going from 1 to 6 (binary 001 to 110) raises bits 1 and 2, which
				// prepare m_ghosts[1] and m_ghosts[2] at m_effects[m_rank] and show their
				// sub-roots, while bit 0 is now clear.
				if ((old & (1 << i)) == 0 && (m_flag & (1 << i)) > 0)
				{
					// One EffectItemList is kept per sub-root, so a bit raised a second time
					// re-prepares the existing entry instead of adding a duplicate.
					bool bExist = m_list.Exists(delegate(EffectItemList content) 
					{
						return content.Parent == m_subRoot[i];
					});
					
					if (!bExist)
					{
						EffectItemList item = new EffectItemList(m_subRoot[i]);
						item.Prepare(m_ghosts[i].m_effects[m_rank], transform.position, false);
						m_list.Add(item);
					}
					else
					{
						EffectItemList item = m_list.Find(delegate(EffectItemList content) 
						{
							return content.Parent == m_subRoot[i];
						});	
						
						item.Prepare(m_ghosts[i].m_effects[m_rank], transform.position, false);	
					}
					m_subRoot[i].SetActive(true);
				}
				else if ((old & (1 << i)) >= 0 && (m_flag & (1 << i)) == 0)
				{
					// A sub-root whose bit is clear in the new flag is hidden, but its
					// EffectItemList stays in m_list and keeps being updated.
					m_subRoot[i].SetActive(false);
				}
			}
		}
		
		foreach (EffectItemList content in m_list)
		{
			content.Update();
		}
	}
}
