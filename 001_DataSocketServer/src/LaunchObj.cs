/// <summary>
/// Wraps the chained launch and cancel callbacks for one timing behind an Enable flag. Launch does
/// nothing while disabled and, when once is true, disables itself after firing, while Cancel and
/// PastRound enable it again. Cancel passes the callbacks owner first, then templateId.
/// </summary>
public class LaunchObj
{
    public bool Enable;
    public TryLaunch OnLaunch;
    public CancelAura OnCancel;

    public LaunchObj(TryLaunch launchCb, CancelAura cancelCb)
    {
        this.OnLaunch = launchCb;
        this.OnCancel = cancelCb;
        this.Enable = true;
    }

    ~LaunchObj()
    {
        OnLaunch = null;
        OnCancel = null;
    }

    public void Launch(bool once, int psId, PSNote timing, HeroParam owner, 
        ref bool displayTwinkle, ref bool animShow)
    {
        if (!Enable)
        {
            return;
        }

        OnLaunch(psId, timing, owner, ref displayTwinkle, ref animShow);

        if (once)
        {
            Enable = false;
        }
    }

    public void Cancel(int templateId, HeroParam owner)
    {
        OnCancel(owner, templateId);
        Enable = true;
    }

    public void PastRound()
    {
        Enable = true;
    }
}
