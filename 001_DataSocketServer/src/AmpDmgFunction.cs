/// <summary>
/// Implicit values: NORMAL is 0, MOB_ROUND is 1.
/// </summary>
public enum AmpDmgFunction {
    NORMAL, //原本邏輯
    MOB_ROUND, //只有回合數加成
}
