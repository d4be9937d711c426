/// <summary>
/// Card info page kinds; MAX comes last and equals their count, 10.
/// </summary>
public enum CardInfoType
{
    AllInfo,
    Train,
    RankUp,
    Release,
    SkillUp,
    Equip,
    Glow,
    Refresh,
    Plus,
    PSkillUp,
    MAX,
}
