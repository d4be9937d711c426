using System.Collections.Generic;

/// <summary>
/// Higher priority first.
/// </summary>
public class MobActSettingCompare : IComparer<MobActSetting>
{
    public int Compare(MobActSetting x, MobActSetting y)
    {
        return y.priority.CompareTo(x.priority);
    }
}
