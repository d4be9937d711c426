/// <summary>
/// A change to make to a card once: a new colour, a new power, or both, and whether the card
/// becomes strong.
/// </summary>
public class UNOChange
{
    bool strong;
    bool doColor;
    bool doPower;
    UNOColor color;
    UNOPower power;

    public UNOChange(bool beStrong)
    {
        strong = beStrong;
    }

    public void SetColor(UNOColor color)
    {
        this.color = color;
        doColor = true;
    }

    public void SetPower(UNOPower power)
    {
        this.power = power;
        doPower = true;
    }

    public UNOData Apply(UNOData data)
    {
        if (doColor) data.UColor = color;
        if (doPower) data.Power = power;
        data.Strong |= strong;
        return data;
    }
}
