/*
 * Holds one pool as a list of SkillPoolUnit entries, loaded by ID with the others through the
 * storage's LoadSetting coroutine.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillPoolTemplate : TemplateObject
{
    public List<SkillPoolUnit> m_skills;
};

public sealed class SkillPoolTemplateStorage
    : StorageObject<SkillPoolTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(SkillPoolTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
};
