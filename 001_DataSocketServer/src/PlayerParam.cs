/// <summary>
/// Index into CharAbility.Param, in the order of ParamDef.
/// </summary>
public enum PlayerParam
{
    P_HP,
    P_ATK,
    P_RESTORE,
    P_CRT,
    P_CRTDMG,
}
