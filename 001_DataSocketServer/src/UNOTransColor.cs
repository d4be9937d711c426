/// <summary>
/// Turns a card to one colour.
/// </summary>
public class UNOTransColor : UNODoSomething
{
    UNOColor color;

    public UNOTransColor(UNOColor color)
    {
        this.color = color;
    }

    public override void Execute(UNOCard card)
    {
        UNOData data = card.UData;
        data.UColor = color;
        // Reading, changing and assigning back keeps the colour even when UData is a value type.
        card.UData = data;
        UIEffectCenter.Ins.PlayOnWorldPos(UIEffectTiming.UNO_CARD_CHANGE, card.transform.position);
    }
}
