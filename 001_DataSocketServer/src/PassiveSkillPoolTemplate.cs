/*
 * Stores one pool as a list of skill ids, with a storage class whose Init coroutine loads every
 * pool record through LoadSetting.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PassiveSkillPoolTemplate : TemplateObject
{
    public List<int> skillid;
};

public class PassiveSkillPoolTemplateStorage
    : StorageObject<PassiveSkillPoolTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(PassiveSkillPoolTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
};
