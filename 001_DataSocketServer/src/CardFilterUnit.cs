/*
 * One toggleable entry in a card filter list. Apply sets its label, type and index, and each
 * toggle change recolours the label and forwards type, index and state to the owning
 * CardBagFilter.
 */
using UnityEngine;

public class CardFilterUnit : MonoBehaviour
{
    public CardFilterType m_type;
    public int m_index;
    public SetLabelString m_name;
    public UIToggle m_toggle;
    [HideInInspector]
    public CardBagFilter m_filter;

    public void OnDestroy()
    {
        m_name = null;
        m_toggle = null;
        m_filter = null;
    }

    public void Apply(DesName a_name, CardFilterType a_type, int a_index, bool a_bToggled)
    {
        m_name.SetUp(a_name);
        m_name.label.color = Color.gray;
        m_type = a_type;
        m_index = a_index;
        m_toggle.value = a_bToggled;
    }

    public void OnToggle(bool a_bToggle)
    {
        // White while checked and gray otherwise, matching the gray set in Apply.
        m_name.label.color = a_bToggle ? Color.white : Color.gray;
        m_filter.Toggle(m_type, m_index, a_bToggle);
    }

    public void Clear()
    {
        m_toggle.value = false;
    }
}
