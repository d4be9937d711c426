/// <summary>
/// Turns a card to one power, and makes it strong when asked.
/// </summary>
public class UNOTransPower : UNODoSomething
{
    UNOPower power;
    bool strong;

    public UNOTransPower(UNOPower power, bool strong)
    {
        this.power = power;
        this.strong = strong;
    }

    public override void Execute(UNOCard card)
    {
        UNOData data = card.UData;
        data.Power = power;
        data.Strong |= strong;
        card.UData = data;
        UIEffectCenter.Ins.PlayOnWorldPos(UIEffectTiming.UNO_CARD_CHANGE, card.transform.position);
    }
}
