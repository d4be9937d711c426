/*
 * Template holding one card's list of glow entries. DataManager's assembly scan creates its
 * storage and starts Init as a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class CardGlowTemplate : TemplateObject
{
    public List<GlowsList> m_glows;
}

public sealed class CardGlowTemplateStorage
    : StorageObject<CardGlowTemplate>, StorageObject
{
    /// <summary>
    /// GetStorageOf compares this type to find the storage, so it must match the stored template
    /// class.
    /// </summary>
    public Type GetTType()
    {
        return typeof(CardGlowTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}
