/*
 * Holds a reward list of gift templates and, going by its label, the positions in that list that
 * VIP doubling applies to; the storage loads these records by ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class StakeSignTemplate : TemplateObject
{
    [EditObjectList(Group = true)]
    [LabelName("奖励")]
    public List<GiftTemplate> gifts;

    [LabelName("Vip翻倍对应奖励位置序列", 9)]
    public List<int> VIPDouble;
};

public sealed class StakeSignTemplateStorage
    : StorageObject<StakeSignTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(StakeSignTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}
