/// <summary>
/// Serializable price entry pairing a coin type with an amount.
/// </summary>
[System.Serializable]
public class SellPrice
{
    public CoinDef m_coinType;
    public int m_value;
}
