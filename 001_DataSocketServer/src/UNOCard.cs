using UnityEngine;

/// <summary>
/// A card that shows one UNOData. Setting UData redraws it through UIUpdate.
/// </summary>
public class UNOCard : MonoBehaviour
{
    public UISprite m_sprite;

    protected UNOData m_data;

    protected virtual void Awake() { }

    protected virtual void OnDestroy()
    {
        m_sprite = null;
    }

    public UNOData UData
    {
        get { return m_data; }
        set
        {
            m_data = value;
            UIUpdate();
        }
    }

    /// <summary>
    /// The sprite is named by colour and power, with "_S" for a strong card, e.g. "UNO_4_2_S".
    /// </summary>
    protected virtual void UIUpdate()
    {
        m_sprite.spriteName = string.Format("UNO_{0}_{1}{2}", (int)m_data.UColor, (int)m_data.Power, m_data.Strong ? "_S" : "");
    }

    /// <summary>
    /// The UNO rule: a card follows this one when it shares a colour (a four-colour card shares
    /// every colour) or the power.
    /// </summary>
    public bool IsCombo(UNOData data)
    {
        return ((int)m_data.UColor & (int)data.UColor) != 0 || m_data.Power == data.Power;
    }

    public bool IsCombo(UNOCard card)
    {
        return IsCombo(card.UData);
    }
}
