using System;

/// <summary>
/// Shows a flags enum field as a multi-choice in the inspector; no effect at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class EnumFlagsAttribute : Attribute
{
}
