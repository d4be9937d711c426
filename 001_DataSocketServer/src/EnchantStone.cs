using System;

/// <summary>
/// An owned enchant stone; slot, type and value kind come from its EnchantTemplate. m_weapon is -1
/// while it is not set in a weapon.
/// </summary>
[Serializable]
public class EnchantStone : IComparable<EnchantStone>, IEquatable<EnchantStone>
{
    public int m_id;
    public int m_template;
    public int m_weapon;
    public int m_value;
    public int m_count;

    EnchantTemplate Template
    {
        get { return DataManager.instance.GetStorage<EnchantTemplateStorage>().GetAt(m_template); }
    }

    public SlotType Slot
    {
        get { return Template.m_SlotType; }
    }

    public EnchantType EncahantType
    {
        get { return Template.m_type; }
    }

    public ValueType ValueType
    {
        get { return Template.m_valueType; }
    }

    /// <summary>
    /// The value as shown after the type name, e.g. "+12" or "+5%".
    /// </summary>
    public string ShowValue
    {
        get { return "+" + m_value + (ValueType == ValueType.PERCENT ? "%" : string.Empty); }
    }

    /// <summary>
    /// Type name and value, e.g. "ATK+12".
    /// </summary>
    public string ShowAll
    {
        get { return Template.GetTypeName + ShowValue; }
    }

    public int CompareTo(EnchantStone b) { return m_id.CompareTo(b.m_id); }
    public bool Equals(EnchantStone other) { return m_id.Equals(other.m_id); }
}
