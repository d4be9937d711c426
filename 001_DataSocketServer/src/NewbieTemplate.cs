/*
 * Holds a tutorial step as parallel lists of words, icons and shake flags plus next-step fields;
 * its storage's Init yields on LoadSetting to load every step by ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class NewbieTemplate : TemplateObject
{
    public List<string> m_words;
    public List<string> m_icons;
    public List<bool> m_shakes;
    public NewbieMaskType m_nextType;
    public int m_nextValue;
    public bool m_nextSave;
};

public sealed class NewbieTemplateStorage
    : StorageObject<NewbieTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(NewbieTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
};
