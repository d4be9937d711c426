/// <summary>
/// Value types for friend and gift entries and a class for score entries. The two structs can be
/// filled from compressed packets whose int and string arrays are read by fixed position. Each type
/// orders itself by id or score for sorting.
/// </summary>
public struct FriendPacket : System.IComparable<FriendPacket>, System.IEquatable<FriendPacket>
{
    public int id;
    public string name;
    public int state;
    public int rank;
    public int template;
    public int sklv;
    public string syncdate;
    public bool gifted; //! 프렌드 페이지 남은 기프트.
    public ApplyFrom applyfrom;

    public string lastUseDate;
    public int usedTime;
    public string lastLoginDate;

    /// <summary>
    /// Ordering and equality both use id alone, so two entries with the same id but different names
    /// are equal.
    /// </summary>
    public int CompareTo(FriendPacket b)
    {
        return id.CompareTo(b.id);
    }

    public bool Equals(FriendPacket other)
    {
        return id.Equals(other.id);
    }

    /// <summary>
    /// If the text fails to parse, TryParse leaves DateTime.MinValue, so an unparsable date reads
    /// as the earliest possible time.
    /// </summary>
    public System.DateTime LastUseDate
    {
        get
        {
            System.DateTime time;
            System.DateTime.TryParse(lastUseDate, out time);
            return time;
        }
    }

    public System.DateTime LastLoginDate
    {
        get
        {
            System.DateTime time;
            System.DateTime.TryParse(lastLoginDate, out time);
            return time;
        }
    }

    /// <summary>
    /// Measures from syncdate, not lastLoginDate, against TempDataManager's clock. It picks the
    /// largest whole unit: 26 hours gives TotalDays 1.08, so it shows Days = 1; 90 minutes gives
    /// Hours = 1; 40 minutes gives Minutes = 40.
    /// </summary>
    public string GetLastLoginText()
    {
        System.DateTime time;
        System.DateTime.TryParse(syncdate, out time);

        System.TimeSpan ts = TempDataManager.Ins.Now - time;

        if (ts.TotalDays >= 1)
        {
            return string.Format(StringTableManager.Instance.GetString(TextCategory.MainUI, "TIME_FORMAT_DAY_BEFORE"), ts.Days);
        }
        else if (ts.TotalHours >= 1)
        {
            return string.Format(StringTableManager.Instance.GetString(TextCategory.MainUI, "TIME_FORMAT_HOUR_BEFORE"), ts.Hours);
        }
        else
        {
            return string.Format(StringTableManager.Instance.GetString(TextCategory.MainUI, "TIME_FORMAT_MINUTE_BEFORE"), ts.Minutes);
        }
    }

    /// <summary>
    /// Int fields come from c and string fields from d, at fixed indexes: c needs at least 7
    /// entries and d at least 4. The order must match how the server packs them.
    /// </summary>
    public void ParseFromCompress(CompressFriendPacket a_c)
    {
        id = a_c.c[0];
        name = a_c.d[0];
        state = a_c.c[1];
        rank = a_c.c[2];
        template = a_c.c[3];
        sklv = a_c.c[4];
        syncdate = a_c.d[1];
        gifted = (a_c.c[5] > 0);
        lastUseDate = a_c.d[2];
        usedTime = a_c.c[6];
        lastLoginDate = a_c.d[3];
    }
}

public struct GiftPacket : System.IComparable<GiftPacket>, System.IEquatable<GiftPacket>
{
    public bool bCustom;
    public int id;
    public System.Collections.Generic.List<int> type;
    public System.Collections.Generic.List<int> index;
    public System.Collections.Generic.List<int> count;
    public int icon;
    public string title;
    public string content;
    public string expireDate;

    /// <summary>
    /// Non-custom gifts (false) sort before custom ones (true), then by id within each group.
    /// </summary>
    public int CompareTo(GiftPacket b)
    {
        if (bCustom.Equals(b.bCustom))
            return id.CompareTo(b.id);
        else
            return bCustom.CompareTo(b.bCustom);
    }

    /// <summary>
    /// Matching ids count as equal only when both gifts share the same bCustom flag.
    /// </summary>
    public bool Equals(GiftPacket other)
    {
        if (bCustom.Equals(other.bCustom))
            return id.Equals(other.id);
        else
            return false;
    }

    /// <summary>
    /// Expects c with at least 3 entries, t with at least 3 lists and d with at least 2. The lists
    /// from t are assigned directly, not copied element by element.
    /// </summary>
    public void ParseFromCompress(CompressGiftPacket a_c)
    {
        bCustom = (a_c.c[0] > 0);
        id = a_c.c[1];
        type = a_c.t[0];
        index = a_c.t[1];
        count = a_c.t[2];
        icon = a_c.c[2];
        expireDate = a_c.e;
        title = a_c.d[0];
        content = a_c.d[1];
    }
}

public class ScorePacket : System.IComparable<ScorePacket>
{
    public string name;
    public int inviteCode;
    public int score;

    /// <summary>
    /// Sorts ascending by score, and any instance is greater than null, so null sorts first.
    /// </summary>
    public int CompareTo(ScorePacket compare)
    {
        if (compare == null) return 1;
         
        return score.CompareTo(compare.score);
    }
}
