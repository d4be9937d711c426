/*
 * Data of one stage: its display, battle scene, wave groups, AP and key cost, sweep option and
 * cost, daily play limit and drops. LittleStageTemplateStorage loads these through LoadSetting.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class LittleStageTemplate : TemplateObject
{
    public SpriteDescriber m_describe;
    public SpriteDescriber m_difficult;
    public BattleScene m_battleScene;
    public int[] wave_group_id;
    public int ap;
    public int key;
    public bool bSweep;
    public int SweepCost;
    public int m_limitTime;             // 每日可打次數, 0 為不限
    public List<DropItemGroupTemplate> drop_group;
    public List<int> m_dropIcon;
    public BattleCustomAP m_battleCustomAP;
}

public sealed class LittleStageTemplateStorage
    : StorageObject<LittleStageTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(LittleStageTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}

/// <summary>
/// A stage that lets the player pick the AP to spend from selections.
/// </summary>
[Serializable]
public struct BattleCustomAP
{
    /// <summary>
    /// When set, selections holds the AP amounts the player may choose from.
    /// </summary>
    public bool bCostumAP;
    public List<int> selections;
}
