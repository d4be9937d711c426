/// <summary>
/// Damage reduction for one faith only: Begin adds 100 - m_reducePct to that faith's list in
/// m_faithDmgPct, and End removes the same value.
/// </summary>
public class FaithDamageReduceAura : TeamAura
{
    public int m_reducePct;
    public HeroFaith m_faith;

    public FaithDamageReduceAura() { }

    protected override void Begin()
    {
        BattleData.Ins.m_faithDmgPct[(int)m_faith].Add(100 - m_reducePct);
    }

    protected override void End()
    {
        BattleData.Ins.m_faithDmgPct[(int)m_faith].Remove(100 - m_reducePct);
    }

    public override bool IsBuff()
    {
        return true;
    }

}
