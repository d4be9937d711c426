using System;

/// <summary>
/// One entry of a drop group: what kind of drop and which template or group it names.
/// </summary>
[Serializable]
public class Drop
{
    public DropType drop_type;
    public int drop_id;
}
