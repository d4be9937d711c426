/// <summary>
/// One monster of a wave: its template id and how its body sits in the slot.
/// </summary>
[System.Serializable]
public class WaveMonsterInfo
{
    public int MonsterId;
    public MobBodySetting bodySetting;
}
