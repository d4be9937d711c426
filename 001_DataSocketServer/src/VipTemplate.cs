using System;
using System.Collections;

[Serializable]
public class VipTemplate : TemplateObject
{
    public DesName m_vipDesc;
}

public sealed class VipTemplateStorage
    : StorageObject<VipTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(VipTemplate);
    }

    public IEnumerator Init()
    {
        // Init ends once LoadSetting does, when run as a coroutine.
        yield return LoadSetting();
    }
}
