using UnityEngine;

/// <summary>
/// One weapon in the cut list: its icon, and m_useObj shown while it is picked. id and self are read
/// by name as click parameters.
/// </summary>
public class WeaponCutItem : MonoBehaviour
{
    public int id;
    public WeaponCutItem self;
    public UIHoldButton m_click;
    public GameObject m_useObj;
    public BindAtlasLoader m_icon;

    void OnDestroy()
    {
        self = null;
        m_click = null;
        m_useObj = null;
        m_icon = null;
    }

    public void Apply(Weapon a_weapon)
    {
        id = a_weapon.m_id;
        self = this;
        m_icon.LoadedBindAtlas(a_weapon.Desc);
        m_useObj.SetActive(false);
    }
}
