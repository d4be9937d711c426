/// <summary>
/// Battle flow called from outside the battle screens.
/// </summary>
public class BattleLogic
{
    static BattleLogic ins;
    public static BattleLogic Ins { get { return ins ?? (ins = new BattleLogic()); } }

    /// <summary>
    /// After a paid reborn: the team comes back with full HP and the battle goes on with the next
    /// round.
    /// </summary>
    public void Relive()
    {
        BattleData.Ins.ForceSetHP(BattleData.Ins.Max(BStat.HP));
        EnumEventListener<WhatsUpNote>.Ins.Call(WhatsUpNote.ROUND_NEXT);
    }
}
