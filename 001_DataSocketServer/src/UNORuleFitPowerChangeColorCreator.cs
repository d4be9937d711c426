/*
 * Builds a UNORuleFitPowerChangeColor for comparePower. With fourColor set, the new color is FOUR;
 * otherwise changeFaith picks a faith from the source hero's faith and FaithToColor turns it into
 * the color.
 */
using UnityEngine;

public class UNORuleFitPowerChangeColorCreator : TeamAuraCreator
{
    public UNOPower comparePower;

    public FaithSelector changeFaith;

    public bool fourColor;

    public UNORuleFitPowerChangeColorCreator()
    {
    }

    public override HeroAura Create(HeroParam srcHero)
    {
        UNORuleFitPowerChangeColor aura = new UNORuleFitPowerChangeColor();
        aura.comparePower = comparePower;

        if (fourColor)
        {
            aura.changeColor = UNOColor.FOUR;
        }
        else
        {
            aura.changeColor = Define.FaithToColor(changeFaith.GetFaith(srcHero.Faith));
        }

        return aura;
    }
}
