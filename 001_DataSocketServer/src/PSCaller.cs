/// <summary>
/// Relays a perfect card tap as PSNote.DO_PERFECT_ACTION. It subscribes in Start and unsubscribes
/// in ClearAll. Call hands listeners the note followed by the original argument array, packed as
/// one element.
/// </summary>
public class PSCaller : EnumEventListener<PSNote>
{
    public PSCaller() { }

    void Start()
    {
        EnumEventListener<WhatsUpNote>.Ins.WriteNote(WhatsUpNote.TAP_CARD_PERFECT, OnPerfectAction);
    }

    protected override void ClearAll()
    {
        base.ClearAll();
        EnumEventListener<WhatsUpNote>.Ins.EraseNote(WhatsUpNote.TAP_CARD_PERFECT, OnPerfectAction);
    }

    void OnPerfectAction(params object[] objs)
    {
        EnumEventListener<PSNote>.Ins.Call(PSNote.DO_PERFECT_ACTION);
    }

    public override void Call(PSNote note, params object[] objs)
    {
        base.Call(note, note, objs);
    }
}
