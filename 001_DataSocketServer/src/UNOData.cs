/// <summary>
/// One card's face: colour, power (image), strong flag, its order in a tapped row and what is bad
/// about it. A value type, so a copy never changes the card it came from.
/// </summary>
public struct UNOData
{
    public UNOColor UColor;
    public UNOPower Power;
    public bool Strong;
    public int lineOrder;
    public UNOBad Bad;
}
