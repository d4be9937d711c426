using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class BigStageTemplate : TemplateObject, IComparable<BigStageTemplate>, IEquatable<BigStageTemplate>
{
    public StageType sub_stage;
    public StageOpenWay open_way;
    public List<int> stagelist;         // 子關卡
    public SpriteDescriber m_name;
    public SpriteDescriber m_stageName;
    public SpriteDescriber m_stageTitle;
    public SpriteDescriber m_stageSprite;

    static BigStageTemplateStorage Store
    {
        get { return DataManager.instance.GetStorage<BigStageTemplateStorage>(); }
    }

    public DateTime EndDate
    {
        get { return DateTime.Parse(open_way.endDate); }
    }

    /// <summary>
    /// The group whose stagelist holds this stage, -1 when none does.
    /// </summary>
    public int parentStage()
    {
        BigStageTemplate parent = Store.GetAll().Find(x => x.stagelist != null && x.stagelist.Contains(ID));
        return parent == null ? -1 : parent.ID;
    }

    /// <summary>
    /// A stage is clear once won; a group once all its stages are.
    /// </summary>
    public bool Clear()
    {
        if (sub_stage == StageType.LittleStage)
        {
            StagePacket sp = GateDataManager.Ins.GetGate(ID);
            return sp != null && sp.m_success;
        }
        return stagelist.TrueForAll(x => Store.GetAt(x).Clear());
    }

    /// <summary>
    /// Dated stages show inside their dates; main stages once the one before them in their group
    /// is clear; the others always.
    /// </summary>
    public bool CanShow()
    {
        DateTime now = TempDataManager.Ins.Now;
        switch (open_way.style)
        {
            case StageStyle.BYDATE:
                return now >= DateTime.Parse(open_way.beginDate) && now < EndDate;
            case StageStyle.MAINSTAGE:
                int parent = parentStage();
                if (parent < 0)
                    return true;
                List<int> list = Store.GetAt(parent).stagelist;
                int index = list.IndexOf(ID);
                return index <= 0 || Store.GetAt(list[index - 1]).Clear();
            default:
                return true;
        }
    }

    public int CompareTo(BigStageTemplate b) { return ID.CompareTo(b.ID); }
    public bool Equals(BigStageTemplate other) { return ID.Equals(other.ID); }
}

public sealed class BigStageTemplateStorage
    : StorageObject<BigStageTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(BigStageTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}

[Serializable]
public struct StageOpenWay
{
    public StageStyle style;
    public string beginDate;
    public string endDate;
}
