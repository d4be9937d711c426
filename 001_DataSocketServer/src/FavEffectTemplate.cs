using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ability bonus a character gains at each affection rank.
/// </summary>
[Serializable]
public class FavEffectTemplate : TemplateObject
{
    public List<CharAbility> m_effect;
}

public sealed class FavEffectTemplateStorage
    : StorageObject<FavEffectTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(FavEffectTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}

[Serializable]
public class BindFavEffectTemplate
    : BindTemplateObject<FavEffectTemplate>
{
}
