using System;

/// <summary>
/// Inspector layout of a list field (grouped, shown by page); no effect at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class EditObjectListAttribute : Attribute
{
    public bool Group;
    public bool PageShow;
}
