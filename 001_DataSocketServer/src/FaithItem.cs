/*
 * Shows one favour item in a list: Apply stores the packet's template in id for click bindings and
 * fills the icon, the per-use favour value and the owned count.
 */
using UnityEngine;

public class FaithItem : MonoBehaviour {
	public BindAtlasLoader m_icon;
	public SpriteNumberEx m_amount;
	public SpriteNumberEx m_add;
	public UIButton m_click;
	public int id;

	public void OnDestroy() {
		m_icon = null;
		m_amount = null;
		m_add = null;
		m_click = null;
	}

	public void Apply(ItemPacket a_packet) {
		id = a_packet.template;
		ItemTemplate itemTemplate = DataManager.instance.GetStorage<ItemTemplateStorage>().GetAt(a_packet.template);
		// If the template lookup returns null, the widgets keep their old contents even though id
		// has already changed.
		if (itemTemplate != null) {
			m_icon.LoadedBindAtlas(itemTemplate.Desc);
			m_add.Number = itemTemplate.value;
			m_amount.Number = a_packet.count;
		}
	}
}
