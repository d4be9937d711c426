using System;

/// <summary>
/// Inspector label and group of a template field; no effect at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class LabelNameAttribute : Attribute
{
    public string Label;
    public int Group;

    public LabelNameAttribute(string a_label, int a_group = 0)
    {
        Label = a_label;
        Group = a_group;
    }
}
