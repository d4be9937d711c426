using System;

/// <summary>
/// One entry of the item bag list: its position id, what kind of entry it is, the item template,
/// random item or stone it shows (sub_id), and which screen opened the bag.
/// </summary>
public struct BagStruct : IComparable<BagStruct>, IEquatable<BagStruct>
{
    public BagType m_type;
    public int id;
    public int sub_id;
    public ApplyFrom m_applyfrom;

    public int CompareTo(BagStruct other)
    {
        return id.CompareTo(other.id);
    }

    public bool Equals(BagStruct other)
    {
        return id == other.id;
    }

    public override int GetHashCode()
    {
        return id;
    }
}
