/*
 * Small UI units for the weapon screens: CutItem shows a stone icon with a weapon's m_sharktime,
 * EnchantRockunit renders one stone row for EnchantStoneView and reports taps through its control,
 * and SlotUnit shows an enchant in a slot or clears and covers it.
 */
using UnityEngine;

public class CutItem : MonoBehaviour {
    public UISprite m_icon;
    public UILabel m_dec;
    

    public  int id;

    public void OnDestroy() {
        m_icon = null;
    }

    public void ApplyStone(int a_id) {
        Weapon weapon = WeaponManager.Ins.GetWeapon(a_id);
        m_icon.spriteName = RandomItemType.STONE.ToString();
        // The weapon from GetWeapon is used with no null check.
        m_dec.text = weapon.m_sharktime.ToString();
    }
}

public class EnchantRockunit : ReuseListUnit<EnchantStoneView, EnchantStone> {
	public BindAtlasLoader m_icon;
	public GameObject m_useObj;
	public int id;
    public UILabel m_effect;

    protected void Start(){
        Init();
    }

    public void OnDestroy() {
        m_icon = null;
        m_useObj = null;
    }

    protected override void CustomApply(int a_index, EnchantStone a_enchant, EnchantStoneView a_control) {
        // The control argument is ignored; both overloads render the row the same way.
        CustomApply(a_index, a_enchant);
    }

    protected override void CustomApply(int a_index, EnchantStone a_enchant) {
        // The stone id is cached so OnBtnClick reports this row; the tap then runs
        // EnchantStoneView.OnClick, mEncahntEvent and EnchantStoneBoardManager.clickStone.
        id = a_enchant.m_id;
		EnchantTemplate enchant = DataManager.instance.GetStorage<EnchantTemplateStorage>().GetAt(a_enchant.m_template);
		m_icon.LoadedBindAtlas(enchant.m_describe.m_atlas, enchant.m_describe.m_sprite);
        // Type name and value text are joined with no separator.
        m_effect.text = enchant.GetTypeName + a_enchant.ShowValue;
    }
    public void OnBtnClick(){
        m_control.OnClick(id);
    }
}

public class SlotUnit : MonoBehaviour { 
    public int m_id;
    public BindAtlasLoader m_image;
    public UISprite m_use;
    public UIButton m_button;
    public GameObject m_slotCover;
	private SlotType m_type;
	public SlotType Type {
		get { return m_type; }
	}
    public void UpdateSlotEncahnt(EnchantTemplate et) {
        m_image.LoadedBindAtlas(et.m_describe.m_atlas, et.m_describe.m_sprite);
        // The button is optional; its normal sprite changes only when one is assigned.
        if (m_button != null) {
            m_button.normalSprite = et.m_describe.m_sprite;
        }        
        m_use.gameObject.SetActive(false);
		// The read-only Type property exposes this, and this is the only place it is set.
		m_type = et.m_SlotType;
        m_slotCover.SetActive(false);
    }



    /// <summary>
    /// Both branches clear the image; the flag only chooses whether the cover is hidden (true) or
    /// shown (false).
    /// </summary>
    public void CoverSlot(bool open) {
        if (open) {
            m_image.ClearSprite();
            m_slotCover.SetActive(false);
        }
        else {
            m_image.ClearSprite();
            m_slotCover.SetActive(true);
        }
    }
}
