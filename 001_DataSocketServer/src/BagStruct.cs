using System;

/// <summary>
/// One row of the bag: an item kind, a random item or a stone (sub_id is the template, the random
/// item id or the stone id), keyed by its row id.
/// </summary>
public class BagStruct : IComparable<BagStruct>, IEquatable<BagStruct>
{
    public BagType m_type;
    public int id;
    public int sub_id;
    public ApplyFrom m_applyfrom;

    public int CompareTo(BagStruct b) { return id.CompareTo(b.id); }
    public bool Equals(BagStruct other) { return id.Equals(other.id); }
    public override int GetHashCode() { return id.GetHashCode(); }
}
