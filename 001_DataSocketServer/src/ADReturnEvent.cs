/// <summary>
/// What a watched ad was for, as sent in ADReturnRequest.type (see ADEventType).
/// </summary>
public static class ADReturnEvent
{
    public const int MANUAL_FINISH_SWEEP_GAME = (int)ADEventType.Sweep;
}
