using System;

/// <summary>
/// A named thing with a comment text and an icon: the sprite m_sprite in the atlas m_atlas.
/// </summary>
[Serializable]
public class SpriteDescriber : DesName
{
    public string m_commentStrTag = string.Empty;
    public BindAtlas m_atlas;
    public string m_sprite = string.Empty;

    public string Comment
    {
        get { return StringTableManager.Instance.GetString(m_category, m_commentStrTag); }
    }

    public string SpriteName
    {
        get { return m_sprite; }
    }
}
