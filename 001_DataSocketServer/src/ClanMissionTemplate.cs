/*
 * Template for a clan mission: its type, item kind and count pairs, and two clan amounts. Its
 * storage is found and loaded like the other templates.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class ClanMissionTemplate : TemplateObject, IComparable<ClanMissionTemplate>
{
    public ClanMissionType m_clanMissionType;
    public List<ClanMissionItem> m_needItem;
    public int m_clanMoney;
    public int m_clanPoint;

    /// <summary>
    /// Orders missions by ID alone, so sorting a list of them puts the lowest ID first.
    /// </summary>
    public int CompareTo(ClanMissionTemplate b)
    {
        return ID.CompareTo(b.ID);
    }
}

public sealed class ClanMissionTemplateStorage
    : StorageObject<ClanMissionTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(ClanMissionTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}

[Serializable]
public struct ClanMissionItem
{
    public ClanMissionItemType itemType;
    public int count;
}
