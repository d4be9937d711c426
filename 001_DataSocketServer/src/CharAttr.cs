/*
 * Computes a card's stats as seven-slot CharAbility vectors. CharAbility holds those slots plus a
 * cost, and its operators add or subtract them slot by slot into a new instance. CalcSelf builds
 * m_selfAbility from the card, gallery, glow and weapon data it looks up through CardManager.Ins
 * and the storages. CalcTotal then adds the equipment slots on top, and every mutator ends with
 * CalcTotal. CardManager.Ins must already hold a card with the given id.
 */
using System;
using UnityEngine;

[Serializable]
public class CharAbility
{
    public int Cost = 0;

    /// <summary>
    /// The seven-argument constructor fills these in order: hp, atk, heal, crt, crt_dmg, time,
    /// gift.
    /// </summary>
    public int[] Param = new int[7];

    public CharAbility()
    {
        for (int i = 0; i < Param.Length; i++)
        {
            Param[i] = 0;
        }
    }

    public CharAbility(int hp, int atk, int heal, int crt, int crt_dmg, int time, int gift, int a_cost)
    {
        Param[0] = hp;
        Param[1] = atk;
        Param[2] = heal;
        Param[3] = crt;
        Param[4] = crt_dmg;
        Param[5] = time;
        Param[6] = gift;

        Cost = a_cost;
    }

    public void Clear()
    {
        for (int i = 0; i < Param.Length; i++)
        {
            Param[i] = 0;
        }
        Cost = 0;
    }

    /// <summary>
    /// Loops over ret's seven slots, so both operands must be non-null and have at least seven
    /// entries.
    /// </summary>
    public static CharAbility operator +(CharAbility a, CharAbility b)
    {
        CharAbility ret = new CharAbility();
        for (int i = 0; i < ret.Param.Length; i++)
        {
            ret.Param[i] = a.Param[i] + b.Param[i];
        }
        ret.Cost = a.Cost + b.Cost;
        return ret;
    }

    public static CharAbility operator -(CharAbility a, CharAbility b)
    {
        CharAbility ret = new CharAbility();
        for (int i = 0; i < ret.Param.Length; i++)
        {
            ret.Param[i] = a.Param[i] - b.Param[i];
        }
        ret.Cost = a.Cost - b.Cost;
        return ret;
    }
}

public class CharAttr
{
    private int m_id;                       // 卡片id
    private int m_level;                    // 卡片現階段等級

    private CharAbility[] m_equipAbility;   // 卡片裝備區域的能力值(只能帶一裝備)
    private CharAbility m_totalAbility;     // 卡片最終能力值
    private CharAbility m_selfAbility;      // 卡片產生能力值

    public CharAttr(int id)
    {
        m_id = id;
        m_selfAbility = new CharAbility();
        m_totalAbility = new CharAbility();
        // One slot, indexed by (int)EquipPart, so any part value other than 0 throws.
        m_equipAbility= new CharAbility[1];

        // Self is computed first, because CalcTotal starts from m_selfAbility.
        CalcSelf();
        CalcTotal();
    }

    public int ID
    {
        get { return m_id; }
    }

    public int Level
    {
        get { return m_level; }
    }

    public CharAbility TotalAbility
    {
        get { return m_totalAbility; }
    }

    public CharAbility SelfAbility
    {
        get { return m_selfAbility; }
    }

    public CharAbility EquipAbility
    {
        // Returns a new difference each call. With no equipment, every slot is zero.
        get { return m_totalAbility - m_selfAbility; }
    }

    public int UpgradeMoney
    {
        // Example: level 3 gives 3000.
        get { return m_level * 1000; }
    }

    public void Upgrade()
    {
        m_level++;
        CalcSelf();
        CalcTotal();
    }

    public void WearEquip(EquipPart part, CharAbility pa)
    {
        m_equipAbility[(int)part] = pa;
        CalcTotal();
    }

    public void DropEquip(EquipPart part)
    {
        m_equipAbility[(int)part] = null;
        CalcTotal();
    }

    public void DropAllEquip()
    {
        for (int i = 0; i < m_equipAbility.Length; i++)
        {
            m_equipAbility[i] = null;
        }
        CalcTotal();
    }

    public void SwapAllEquip(CharAttr targetAttr)
    {
        CharAbility[] tmp = m_equipAbility;
        m_equipAbility = targetAttr.m_equipAbility;
        targetAttr.m_equipAbility = tmp;
        targetAttr.CalcTotal();
        CalcTotal();
    }

    private void CalcTotal()
    {
        // Starts from the same instance as self. Each + creates a new object, so self is left
        // unchanged; with no equipment, total and self stay one object.
        m_totalAbility = m_selfAbility;
        if(m_equipAbility != null)
        {
            for (int i = 0; i < m_equipAbility.Length; i++)
            {
                if(m_equipAbility[i] != null)
                {
                    m_totalAbility += m_equipAbility[i];
                }
            }
        }
    }

    private void CalcSelf()
    {
        CardPacket cp = CardManager.Ins.GetCard(ID);
        PlayerTemplate template = cp.GetPlayerTemplate();
        m_level = Formula.CardLevelByExp(cp.exp, template.m_InBorn);
        // The rank comes from the gallery entry whose template and type match the card's template
        // and attribute.
        int rank = Formula.RankByFaith(CardManager.Ins.GetGallerys().Find(content => content.template == cp.template && content.type == cp.attribute).value);

        for (int i = 0; i < 7; i++)
        {
            // Each slot adds four parts: the base stat, the lstat share scaled by its weight, the
            // gallery rank effect, and the growth curve multiplied by 1 plus plus times the
            // percentage.
            m_selfAbility.Param[i] = cp.stat[i] + (int)(cp.lstat[i] / Define.CARD_REFRESH_MASK * DataManager.Config.CardRefreshParamWeight[i])
                + template.GetFavEffect(rank).Param[i] + (int)((1.0f + cp.plus * DataManager.Config.CardPlusParamPct[template.m_InBorn].list[i]) * SlopeFormula(template.m_initAbility.Param[i], m_level, template.m_growUpSlope.m_slope[i]) );
        }

        //裝備修正
        for (int i = 0; i < cp.glow.Length; i++)
        {
            // A negative glow value skips slot i. Otherwise template i+1 supplies the list at that
            // index, and each entry adds its value to the stat slot named by its type.
            if (cp.glow[i] >= 0)
            {
                CardGlowTemplate cgt = DataManager.instance.GetStorage<CardGlowTemplateStorage>().GetAt(i + 1);
                GlowsList gl = cgt.m_glows[cp.glow[i]];
                foreach( Glows content in gl.m_list)
                {
                    m_selfAbility.Param[(int)content.type] += content.value;
                }
            }
        }

        m_equipAbility[0] = null;
        if (cp.eqs.Length > 0)
        {
            foreach(int eqId in cp.eqs)
            {
                // -1 marks an empty equipment entry.
                if (eqId == -1)
                {
                    continue;
                }

                Weapon w = WeaponManager.Ins.GetWeapon(eqId);
                WeaponTemplate wt = DataManager.instance.GetStorage<WeaponTemplateStorage>().GetAt(w.m_template);
                
                if (m_equipAbility[0] == null)
                {
                    // A weapon gives its full ability when the card's race matches the weapon's
                    // race limit, and half otherwise. All weapons are summed into slot 0.
                    m_equipAbility[0] = (template.m_race == wt.m_raceLimit ? w.AllAbility : w.HalfAbility);
                }
                else
                {
                    m_equipAbility[0] += (template.m_race == wt.m_raceLimit ? w.AllAbility : w.HalfAbility);
                }
            }
        }
        m_selfAbility.Cost = template.m_cost;
    }

    public static int SlopeFormula(int initVal, int level, float slope)
    {
        // Example: init 100, level 5, slope 2.5 gives 100 + floor(12.5) = 112.
        return initVal + Mathf.FloorToInt(level * slope) ;
    }
}
