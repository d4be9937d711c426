/// <summary>
/// A weapon's sharpening level and the progress into the next one.
/// </summary>
public class SharkDetailClass
{
    public int level;
    public int maxLevel;
    public int nowExp;
    public int maxExp;
}
