using System;

/// <summary>
/// Base of the playable character templates.
/// </summary>
[Serializable]
public class CharTemplate : TemplateObject
{
}
