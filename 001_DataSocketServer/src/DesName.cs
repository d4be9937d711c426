using System;

/// <summary>
/// A string-table entry: the category and tag that name a text; Name looks it up in the current language.
/// </summary>
[Serializable]
public class DesName
{
    public TextCategory m_category;
    public string m_nameStrTag = string.Empty;

    public string Name
    {
        get { return StringTableManager.Instance.GetString(m_category, m_nameStrTag); }
    }
}
