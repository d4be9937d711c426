/*
 * Describes a notice with a name, multi-line title and content, and a show date hidden from the
 * inspector; its storage loads every notice into the ID table through LoadSetting.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[Serializable]
public class NotificationTemplate : TemplateObject
{
    public string m_name;
    [Multiline]
    public string m_Title;
    [Multiline(15)]
    public string m_Content;
    [HideInInspector]
    public string m_ShowDate;
};

public sealed class NotificationTemplateStorage
    : StorageObject<NotificationTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(NotificationTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
};
