/*
 * Recolors any card whose power equals comparePower to changeColor and leaves other cards
 * unchanged; it reports itself as not a buff.
 */
using UnityEngine;

public class UNORuleFitPowerChangeColor : UNORuleAura
{
    public UNOPower comparePower;
    public UNOColor changeColor;

    public UNORuleFitPowerChangeColor()
    {
    }

    public override UNOData Apply(UNOData input)
    {
        if (input.Power == comparePower)
        {
            input.UColor = changeColor;
        }

        return input;
    }

    public override bool IsBuff()
    {
        return false;
    }
}
