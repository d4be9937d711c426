using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A wave of a stage: its monsters, in slot order (the ids in BattleLog.WaveIds).
/// </summary>
[Serializable]
public class WaveTemplate : TemplateObject
{
    public List<WaveMonsterInfo> m_monsters;
}

public sealed class WaveTemplateStorage
    : StorageObject<WaveTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(WaveTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}
