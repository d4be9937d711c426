/*
 * Fills a card detail panel with stats, icons, level, stars and skill texts, taken either from a
 * bare template or from a CardPacket. Each public entry point chooses the stat source and whether
 * the two skill upgrade buttons are enabled, then shares ApplyInfoWithTemplate and ApplySkill.
 * Packet-based paths also run ApplyInfoWithCurPacket. ApplyAllInfo reads m_curPacket, so SetPacket
 * or another entry point that stores the packet must run first.
 */
using UnityEngine;

public class CardAllInfo : MonoBehaviour
{
    CardPacket          m_curPacket;

    public SpriteNumberEx         m_code;
    public SetLabelString         m_name;
    public SetLabelString         m_info;

    public GameObject[]     stars;
    
    public BindAtlasLoader        m_attribute;
	public BindAtlasLoader		  m_race;
	public BindAtlasLoader		  m_ctype;

    public BindTextureLoader      m_fullImg;

    public SpriteNumberEx		  m_level;
    public SpriteNumberEx		  m_levelmax;

    public SpriteNumberEx	[]    m_stat;

    public SpriteNumberEx         m_con;
    public SpriteNumberEx         m_cost;

    public UIButton               m_skUpBtn;
    public UIButton               m_pskUpBtn;

    public SetLabelString[]       m_skTitle;
    public SetLabelString[]       m_skDes;
    public SpriteNumberEx[]       m_skLv;
    public SpriteNumberEx         m_skTurn;

    public SpriteNumberEx         m_generation;
    public SpriteNumberEx         m_plus;

	public GameObject[]		m_arrows;
	public UIScrollView		m_view;

    Vector3 reverseScale = new Vector3(-1, 1, 1);

    /// <summary>
    /// Only panels with a scroll view hook the momentum callback. The passive skill upgrade button
    /// is shown only when the configured passive maximum is above zero.
    /// </summary>
    public void Awake()
    {
		if(m_view != null)
        {
			m_view.onMomentumMove = OnMove;
            m_pskUpBtn.gameObject.SetActive(DataManager.Config.CardPSkMax > 0);
		}
    }

	/// <summary>
	/// Shows the upper arrow once the panel has scrolled away from its top, and the lower arrow
	/// while the clip offset is still above -790.
	/// </summary>
	void OnMove()
	{
		m_arrows[0].SetActive(m_view.panel.clipOffset.y < 0);
		m_arrows[1].SetActive(m_view.panel.clipOffset.y > -790);
	}

    public void OnDestroy()
    {
        m_code = null;
        m_name = null;
        m_info = null;
        stars = null;
        m_attribute = null;
        m_race = null;
        m_ctype = null;
        m_fullImg = null;
        m_level = null;
        m_levelmax = null;
        m_stat = null;
        m_con = null;
        m_cost = null;
        m_skUpBtn = null;
        m_pskUpBtn = null;
        m_skTitle = null;
        m_skDes = null;
        m_skLv = null;
        m_skTurn = null;
        m_generation = null;
        m_plus = null;
        m_arrows = null;
    }
    public void SetPacket(CardPacket a_packet)
    {
        m_curPacket = a_packet;
    }

    /// <summary>
    /// Shows a template without an owned card: one star, level 1 of 10, generation and plus at
    /// zero, initial stats, the first passive and skill level 0. Both upgrade buttons are disabled.
    /// </summary>
    public void ApplyAllInfoFromGallery(int a_template, int a_attribute)
    {
        PlayerTemplate template = DataManager.instance.GetStorage<PlayerTemplateStorage>().GetAt(a_template);
        DrawRoleTemplate drt = DataManager.instance.GetStorage<DrawRoleTemplateStorage>().GetAt(a_template);
        PassiveIndexTemplate pit = DataManager.instance.GetStorage<PassiveIndexTemplateStorage>().GetAt(drt.m_passiveIndex);

        for (int i = 0; i < stars.Length; ++i)
        {
            stars[i].SetActive(i == 0);
        }

        // The stat loops assume at least seven entries in both m_stat and the ability Param array.
        for (int i = 0; i < 7; ++i)
        {
            m_stat[i].Number = template.m_initAbility.Param[i];
        }

        m_attribute.LoadedBindAtlas(UICommon.GetIconDes((FaithDef)a_attribute));
        m_level.Number = 1;
        m_levelmax.Number = 10;
        m_generation.Number = 0;
        m_plus.Number = 0;
        m_plus.gameObject.SetActive(false);

        ApplyInfoWithTemplate(template);
        ApplySkill(template, pit.GetAt(0), 0);
        m_skUpBtn.isEnabled = false;
        m_pskUpBtn.isEnabled = false;
    }

	/// <summary>
	/// Uses the card's total ability from CharAttr and is the only entry point that leaves the
	/// upgrade buttons enabled.
	/// </summary>
	public void ApplyAllInfo()
	{
		CharAttr attr = m_curPacket.GetCharAttr();
		for (int i = 0; i < 7; ++i)
		{
			m_stat[i].Number = attr.TotalAbility.Param[i];
		}

		ApplyInfoWithCurPacket();
		ApplyInfoWithTemplate(m_curPacket.GetPlayerTemplate());
        ApplySkill(m_curPacket.GetPlayerTemplate(), m_curPacket.GetPSkillTemplate(), m_curPacket.sklv);
        m_skUpBtn.isEnabled = true;
        m_pskUpBtn.isEnabled = true;
    }

    /// <summary>
    /// Freshly drawn cards show the template's initial stats rather than totals, and the upgrade
    /// buttons stay disabled.
    /// </summary>
    public void ApplyInfoFromDrawCard(CardPacket a_card)
    {
		m_curPacket = a_card;
        PlayerTemplate ACTemplate = m_curPacket.GetPlayerTemplate();
        for (int i = 0; i < 7; ++i)
        {
            m_stat[i].Number = ACTemplate.m_initAbility.Param[i];
        }
        
		ApplyInfoWithCurPacket();
        ApplyInfoWithTemplate(m_curPacket.GetPlayerTemplate());
        ApplySkill(m_curPacket.GetPlayerTemplate(), m_curPacket.GetPSkillTemplate(), m_curPacket.sklv);
        m_skUpBtn.isEnabled = false;
        m_pskUpBtn.isEnabled = false;
    }

    /// <summary>
    /// Same display as ApplyAllInfo, then disables the upgrade buttons it just enabled.
    /// </summary>
    public void ApplyInfoFromPacket(CardPacket a_card)
    {
        m_curPacket = a_card;
        ApplyAllInfo();
        m_skUpBtn.isEnabled = false;
        m_pskUpBtn.isEnabled = false;
    }

    public void SetVerticalDragAmount(float val)
    {
        m_view.SetDragAmount(0.0f, val, false);
        m_view.UpdatePosition();
    }

    void ApplyInfoWithTemplate(PlayerTemplate pt)
    {
        m_code.Number = pt.ID;
        m_name.SetUp(pt.m_name);
        m_info.SetUp(pt.m_info);
        m_race.LoadedBindAtlas(UICommon.GetIconDes(pt.m_race));
        m_ctype.LoadedBindAtlas(UICommon.GetIconDes(pt.m_charType));
        m_fullImg.LoadBindTexture(pt.m_InfoImage);
        // m_InfoReverse mirrors the image horizontally through an x scale of -1.
        m_fullImg.transform.localScale = pt.m_InfoReverse ? reverseScale : Vector3.one;
        m_con.Number = pt.m_InBorn;
		m_cost.Number = pt.m_cost;
	}
	void ApplyInfoWithCurPacket()
	{
		PlayerTemplate pt = m_curPacket.GetPlayerTemplate();
		for(int i = 0; i < stars.Length; ++i)
		{
			// rank is zero-based: rank 2 lights stars 0 to 2.
			stars[i].SetActive(i <= m_curPacket.rank);
		}

		m_attribute.LoadedBindAtlas(UICommon.GetIconDes((FaithDef) m_curPacket.attribute));
		m_level.Number = Formula.CardLevelByExp(m_curPacket.exp, pt.m_InBorn);
		// The level cap grows by ten per rank: rank 0 gives 10, rank 2 gives 30.
		m_levelmax.Number = (m_curPacket.rank + 1) * 10;
		m_generation.Number = m_curPacket.generation;
		m_plus.Number = m_curPacket.plus;

        m_plus.gameObject.SetActive(m_plus.Number > 0);
	}

    void ApplySkill(PlayerTemplate pt, PassiveSkillTemplate pst, int a_skLV)
    {
        // The scroll is reset to the top each time the skill texts change.
        m_view.SetDragAmount(0.0f, 0.0f, false);
        m_view.UpdateScrollbars(true);
        m_view.RestrictWithinBounds(false);
        //0 : 필살기 1: 체급 2:지원기
        if (pt.m_bind_activeSkill != null && pt.m_bind_activeSkill.Count > a_skLV && pt.m_bind_activeSkill[a_skLV].Get() != null)
        {
            m_skTitle[0].SetUp(pt.m_bind_activeSkill[a_skLV].Get().m_desc);
            m_skDes[0].SetUp(pt.m_bind_activeSkill[a_skLV].Get().m_desc.m_category, pt.m_bind_activeSkill[a_skLV].Get().m_desc.m_commentStrTag);
            m_skTurn.Number = pt.m_bind_activeSkill[a_skLV].Get().coolDownRound;
        }
        foreach (var v in m_skLv)
        {
            // Labels show the zero-based level plus one.
            v.Number = a_skLV + 1;
        }

        if(pst != null)
        {
            m_skTitle[1].SetUp(pst.m_desc);
            m_skDes[1].SetUp(pst.m_desc.m_category, pst.m_desc.m_commentStrTag);
        }

        // The support skill also follows the skill level; when none exists, its description keeps
        // the earlier text.
        PassiveSkillTemplate supportSkill = pt.GetSupportSkill(a_skLV);
        if (supportSkill != null)
        {
            m_skDes[2].SetUp(supportSkill.m_desc.m_category, supportSkill.m_desc.m_commentStrTag);
        }
    }

}
