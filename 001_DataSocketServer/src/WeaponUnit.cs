using UnityEngine;

/// <summary>
/// One row of the weapon bag: icon, name, stars and attack, with a sell toggle shown in sell mode
/// (state flag 0).
/// </summary>
public class WeaponUnit : ReuseListUnit<WeaponView, Weapon>
{
    public int Id;
    public BindAtlasLoader m_icon;
    public SetLabelString m_name;
    public GameObject[] stars;
    public SpriteNumberEx m_attack;
    public UIToggle m_sellToggle;

    void Start()
    {
        Init();
    }

    protected override void CustomApply(int a_index, Weapon a_weapon, WeaponView a_control)
    {
        CustomApply(a_index, a_weapon);
    }

    protected override void CustomApply(int a_index, Weapon a_weapon)
    {
        // Id is kept so that clicks and sell toggles report the weapon, not the row.
        Id = a_weapon.m_id;
        m_icon.LoadedBindAtlas(a_weapon.Desc);
        m_name.SetUp(a_weapon.Name);
        for (int i = 0; i < stars.Length; ++i)
            stars[i].SetActive(i < a_weapon.Star);
        m_attack.Number = a_weapon.Attack;
    }

    protected override void CustomApplyState(TPacketState a_state)
    {
        // The toggle's shown and ticked state come from the view's state for this weapon, since
        // rows are reused for other weapons.
        m_sellToggle.gameObject.SetActive(a_state.bCustomState[0]);
        m_sellToggle.value = a_state.bToggle;
    }

    public void OnBtnClick()
    {
        m_control.OnBtnClick(Id);
    }

    public void OnBtnHold()
    {
        m_control.OnBtnHold(Id);
    }

    public void OnSellToggle(bool a_bToggle)
    {
        m_control.OnSell(Id, a_bToggle);
    }
}
