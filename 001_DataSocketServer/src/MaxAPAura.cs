/// <summary>
/// Raises the maximum AP by addAp on Begin and lowers it by the same amount on End, refreshing the
/// AP display each time.
/// </summary>
public class MaxAPAura : TeamAura
{
    public int addAp;

    public MaxAPAura() {}

    protected override void Begin()
    {
        BattleData.Ins.AdditionMaxStat(BStat.AP, addAp);
        BattleUIManager.Ins.UpdateMaxAP();
    }

    protected override void End()
    {
        BattleData.Ins.AdditionMaxStat(BStat.AP, -addAp);
        BattleUIManager.Ins.UpdateMaxAP();
    }

    public override bool IsBuff()
    {
        return addAp > 0;
    }

}
