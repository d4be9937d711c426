using System;

/// <summary>
/// One entry of a drop group: an item template or an enchant group.
/// </summary>
[Serializable]
public class Drop
{
    public DropType drop_type;
    public int drop_id;
}
