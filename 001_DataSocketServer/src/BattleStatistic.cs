/// <summary>
/// Peaks of one battle for the statistic report: the biggest hit on a monster and the biggest heal.
/// </summary>
public class BattleStatistic
{
    public int maxAtk;
    public int maxHeal;

    static BattleStatistic ins;
    public static BattleStatistic Ins { get { return ins ?? (ins = new BattleStatistic()); } }

    public void SetMaxAtk(int atk)
    {
        if (atk > maxAtk)
        {
            maxAtk = atk;
        }
    }

    public void SetMaxHeal(int heal)
    {
        if (heal > maxHeal)
        {
            maxHeal = heal;
        }
    }
}
