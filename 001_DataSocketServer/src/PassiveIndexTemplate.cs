/*
 * Holds an ordered list of bound passive skill templates so a position can pick one, as
 * PlayerTemplate.GetSupportSkill does with a skill level; the storage and bind classes connect it
 * to the shared template tables.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class PassiveIndexTemplate : TemplateObject
{
    [Tooltip("Usage: Just for Record")]
    public PassiveIndexUsage m_usage;
    public List<BindPassiveSkillTemplate> m_list_bind = new List<BindPassiveSkillTemplate>();

    /// <summary>
    /// With three binds, index 2 resolves the last one, while index 3 logs an error and returns
    /// null.
    /// </summary>
    public PassiveSkillTemplate GetAt(int a_index)
    {      
        if (a_index < m_list_bind.Count)
        {
            return m_list_bind[a_index].Get();
        }

        //If Error
        Debug.LogError("PassiveIndex Error at index: " + a_index);
        return null;
    }

};

public sealed class PassiveIndexTemplateStorage
    : StorageObject<PassiveIndexTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(PassiveIndexTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
};

[Serializable]
public class BindPassiveIndexTemplate
    : BindTemplateObject<PassiveIndexTemplate>
{
};
