/*
 * Tip rows with sprite and label content lists; the storage reports TipTemplate as its row type,
 * and Init yields on LoadSetting so it runs as a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class TipTemplate : TemplateObject
{
    public List<TipSpriteContent> m_content;
    public List<TipLabelContent> m_contentLabel;
}

public sealed class TipTemplateStorage
    : StorageObject<TipTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(TipTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}
