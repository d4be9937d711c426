/// <summary>
/// Lists three aura lifecycle states: hold, active and dead, numbered 0 to 2.
/// </summary>
public enum AuraLife {
    HOLD,
    ACTIVE,
    DEAD,
}
