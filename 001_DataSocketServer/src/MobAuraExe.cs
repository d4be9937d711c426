/// <summary>
/// Launches an aura setting of a monster's AI, at most executionCount times (0: no limit).
/// </summary>
public class MobAuraExe : MobExeBase
{
    MobAuraSetting setting;
    int exeCount;

    public MobAuraExe(MobAuraSetting setting)
    {
        this.setting = setting;
    }

    public override bool CanExe(MonsterUI mob)
    {
        return (setting.executionCount == 0 || exeCount < setting.executionCount) && setting.IsFit(mob);
    }

    protected override void DoActions(MonsterUI mob)
    {
        ++exeCount;
        setting.Launch(mob);
    }

    protected override string GetTalkMsg(MonsterUI mob)
    {
        return setting.talkMsg == null ? string.Empty : setting.talkMsg.Name;
    }
}
