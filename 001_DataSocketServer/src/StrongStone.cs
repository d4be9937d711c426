/// <summary>
/// A strengthening stone chosen for a weapon: its item template and how many.
/// </summary>
public class StrongStone
{
    public int m_id;
    public int m_number;
}
