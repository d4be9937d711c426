/// <summary>
/// Command kinds of the aura scripts; the aura files name CmdType through a using alias only.
/// </summary>
public static class CmdDefine
{
    public enum CmdType
    {
    }
}
