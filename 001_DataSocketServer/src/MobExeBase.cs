/// <summary>
/// One monster act in its queue. Perform shows the act's line (in the battle's hint box, for
/// TALK_TIME seconds) and starts the attack animation; the monster then calls PlayEffect and, a
/// moment later, Execute, which does the act if it still can.
/// </summary>
public abstract class MobExeBase
{
    const float TALK_TIME = 2f;

    public abstract bool CanExe(MonsterUI mob);

    public virtual void PlayEffect(MonsterUI mob)
    {
    }

    protected abstract void DoActions(MonsterUI mob);

    protected virtual string GetTalkMsg(MonsterUI mob)
    {
        return string.Empty;
    }

    public void Perform(MonsterUI mob)
    {
        string msg = GetTalkMsg(mob);
        if (!string.IsNullOrEmpty(msg))
        {
            DialogCaller.Ins.ShowSimpleHint(msg);
            DialogCaller.Ins.CancelInvoke("HideSimpleHint");
            DialogCaller.Ins.Invoke("HideSimpleHint", TALK_TIME);
        }
        mob.PlayMobActAnim();
    }

    public void Execute(MonsterUI mob)
    {
        if (CanExe(mob))
        {
            DoActions(mob);
        }
    }
}
