using UnityEngine;

/// <summary>
/// Makes the cards of the magic plane mini-game: any of the four colours and four powers, never
/// strong.
/// </summary>
public class MagicPlaneEnv
{
    static MagicPlaneEnv ins;
    public static MagicPlaneEnv Ins { get { return ins ?? (ins = new MagicPlaneEnv()); } }

    public UNOData MakeData()
    {
        UNOData data = new UNOData();
        data.UColor = (UNOColor)(1 << Random.Range(0, 4));
        data.Power = (UNOPower)Random.Range(0, (int)UNOPower.LENGTH);
        return data;
    }
}
