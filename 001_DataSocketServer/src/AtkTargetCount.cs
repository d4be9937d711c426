/// <summary>
/// ONE is 0, so an unset field means ONE.
/// </summary>
public enum AtkTargetCount {
    ONE, //單攻
    ALL, //全攻
}
