/// <summary>
/// Adds 100 - maxGPReducePct to BattleData.maxGiftPointPct on Begin and removes it on End; each
/// change recomputes the maximum and refreshes the display.
/// </summary>
public class ReduceMaxGiftPointAura : TeamAura
{
    public int maxGPReducePct;

    public ReduceMaxGiftPointAura() { }

    protected override void Begin()
    {
        BattleData.Ins.maxGiftPointPct.Add(100 - maxGPReducePct);

        BattleData.Ins.CalcMaxSP();
        BattleUIManager.Ins.UpdateSP();
    }

    protected override void End()
    {
        BattleData.Ins.maxGiftPointPct.Remove(100 - maxGPReducePct);

        BattleData.Ins.CalcMaxSP();
        BattleUIManager.Ins.UpdateSP();
    }

    public override bool IsBuff()
    {
        return true;
    }
}
