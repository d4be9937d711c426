/// <summary>
/// Serializable structs grouping UI references: an icon type with its sprite description, a team
/// member's icon and number displays, and a sprite list with current and max numbers.
/// </summary>
[System.Serializable]
public struct GameCofigDescriber
{
    public AllIconType type;
    public SpriteDescriber m_desc;
}

[System.Serializable]
public struct TeamMember
{
    public BindAtlasLoader m_icon;
    public SpriteNumberEx m_rank;
    public SpriteNumberEx m_atk;
    public SpriteNumberEx m_star;
    public SpriteNumberEx m_generation;
    public SpriteNumberEx m_plus;
}

[System.Serializable]
public struct UISpriteList
{
    public UISprite[] m_list;
    public SpriteNumberEx m_cur;
    public SpriteNumberEx m_max;
}
