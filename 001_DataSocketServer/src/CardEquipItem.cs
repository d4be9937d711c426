/*
 * Shows one weapon as an equip-list entry. Apply looks up the weapon's template for its icon and
 * marks whether any card, or the given card, uses it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardEquipItem : MonoBehaviour 
{
    public BindAtlasLoader m_icon;
    public GameObject m_useObj;
    public GameObject m_useSelfObj;
    public GameObject m_curSelect;
    public UIHoldButton m_click;

    public int id;
    public List<GameObject> m_enchantNum;
    public GameObject m_enchantHead;

    public void OnDestroy()
    {
        m_icon = null;
        m_useObj = null;
        m_click = null;
        m_curSelect = null;
        m_useSelfObj = null;
    }

    public void Apply(Weapon a_wp, int a_selfId)
    {
        id = a_wp.m_id;
        WeaponTemplate wt = DataManager.instance.GetStorage<WeaponTemplateStorage>().GetAt(a_wp.m_template);
        m_icon.LoadedBindAtlas(wt.m_describe.m_atlas, wt.m_describe.m_sprite);
        m_useObj.SetActive(a_wp.m_usecard > 0);
        // m_useObj shows for any positive m_usecard, while the self marker shows only when
        // m_usecard equals a_selfId.
        m_useSelfObj.SetActive(a_wp.m_usecard == a_selfId);
        a_wp.ShowWeaponEnchantNum(m_enchantNum, m_enchantHead);
    }
}
