/// <summary>
/// FIRST_PASS is 0 and ALL_PASS is 1.
/// </summary>
public enum BonusType
{
    FIRST_PASS, //初次過關獎勵
    ALL_PASS, //星數過關獎勵
}
