/*
 * Template of one mission: its type, goal values, gift reward, sort order and the time it is open.
 * Open needs both the enabled flag and OpenByTime, which compares TempDataManager's current time
 * with the event dates or with the days since registering. Missions are ordered and matched by ID
 * alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class MissionTemplate : TemplateObject, IComparable<MissionTemplate>, IEquatable<MissionTemplate>
{
    public MissionType m_type;
    public MissionOpenType m_opentype;
    public bool m_isEnabled;
    public SpriteDescriber m_topic;
    public SpriteDescriber m_comment;
    public List<int> values;            // 達成值
    public int m_giftID;
    public int sort_num;
    public int start_day;               // FROM_START: 註冊後可做的天數
    public string beginDate;            // EVENT
    public string endDate;              // EVENT

    public DateTime EndDate
    {
        // Parsed on every read; an endDate that DateTime.Parse cannot read throws FormatException.
        get { return DateTime.Parse(endDate); }
    }

    /// <summary>
    /// Event missions count only between their dates, start-up missions only for start_day days
    /// after registering.
    /// </summary>
    public bool OpenByTime
    {
        get
        {
            DateTime now = TempDataManager.Ins.Now;
            if (m_opentype == MissionOpenType.EVENT)
                return now >= DateTime.Parse(beginDate) && now < EndDate;
            if (m_opentype == MissionOpenType.FROM_START)
                return now < UserProfileManager.Ins.RegisterDate.AddDays(start_day);
            return true;
        }
    }

    public bool Open
    {
        get { return m_isEnabled && OpenByTime; }
    }

    public int CompareTo(MissionTemplate b) { return ID.CompareTo(b.ID); }
    public bool Equals(MissionTemplate other) { return ID.Equals(other.ID); }
}

public sealed class MissionTemplateStorage
    : StorageObject<MissionTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(MissionTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}
