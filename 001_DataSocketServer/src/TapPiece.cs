using System;

/// <summary>
/// One card of a tap pattern (a series or a set): its colour and power, DONT_CARE for any.
/// </summary>
[Serializable]
public class TapPiece
{
    public UNOColor color = UNOColor.DONT_CARE;
    public UNOPower power = UNOPower.DONT_CARE;
}
