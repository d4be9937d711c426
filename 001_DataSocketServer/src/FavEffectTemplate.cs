using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The ability bonus a character gains at each affection rank.
/// </summary>
[Serializable]
public class FavEffectTemplate : TemplateObject
{
    public List<CharAbility> m_effect;      // 每個好感等級的加成

    /// <summary>
    /// The first raised stat at the rank, or 0 (ParamDef.MAX_HP) when there is none.
    /// </summary>
    public ParamDef GetCurType(int a_rank)
    {
        if (a_rank < m_effect.Count)
        {
            int[] p = m_effect[a_rank].Param;
            for (int i = 0; i < p.Length; ++i)
                if (p[i] != 0) return (ParamDef)i;
        }
        return ParamDef.MAX_HP;
    }

    /// <summary>
    /// The amount of that stat, 0 when the rank raises nothing.
    /// </summary>
    public int GetCurValue(int a_rank)
    {
        return a_rank < m_effect.Count ? m_effect[a_rank].Param[(int)GetCurType(a_rank)] : 0;
    }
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
