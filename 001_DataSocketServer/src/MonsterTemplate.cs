/*
 * Defines one serialized monster record with images, rank, faith, combat stats, round values and a
 * bound AI template, plus its storage, whose Init coroutine yields on LoadSetting to fill the
 * table keyed by ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 怪物这个就不用做太细了,斯随便吧
/// </summary>
[Serializable]
public class MonsterTemplate : TemplateObject
{
    public BindTexture FullImage;
    public BindTexture OutlineImage;

    public MonsterRank Rank;
    public HeroFaith Faith;

    public int Hp;
    public int Atk;
    public int Def;

    public int FirstRound;
    public int EachRound;

    public int AtkEffectId;
    
    public BindMonsterAITemplate AI_bind;
}


public sealed class MonsterTemplateStorage
    : StorageObject<MonsterTemplate>, StorageObject
{
    public Type GetTType()
    {
        return typeof(MonsterTemplate);
    }

    public IEnumerator Init()
    {
        yield return LoadSetting();
    }
}
