using System;

/// <summary>
/// Base of the playable character templates: name, description and full picture.
/// </summary>
[Serializable]
public class CharTemplate : TemplateObject
{
    public DesName m_name;
    public DesName m_info;
    public BindTexture m_InfoImage;
    public bool m_InfoReverse;          // 全圖左右翻轉
    public bool m_release;              // 已開放, 圖鑑才顯示

    public string CharName
    {
        get { return m_name.Name; }
    }
}
