/// <summary>
/// Implicit values: ON_GLOBAL 0, ON_CASTER 1, NERVER_COVER 2.
/// </summary>
public enum AuraCoverType {
    ON_GLOBAL, //在指定 Cast 上,最後一擊時 Recast
    ON_CASTER,
    NERVER_COVER, //不會被 Cut Off
}
