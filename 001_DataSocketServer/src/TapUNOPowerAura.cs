/// <summary>
/// when UNO tapcard, judge power. if power is fit, do FitExecute();
/// already regist function for calling while tapcard
/// override <see cref="FitExecute"/>
/// </summary>
public abstract class TapUNOPowerAura : TapUNOAura
{
    public UNOPower fitPower;

    protected abstract void FitExecute();

    protected TapUNOPowerAura() { }

    /// <summary>
    /// Checks the power of the card most recently tapped.
    /// </summary>
    protected override void CheckFit(params object[] objs)
    {
        UNOPower power = ConditionHelper.LogTapCard.Power;
        if (power == fitPower)
        {
            FitExecute();
        }
    }
}
